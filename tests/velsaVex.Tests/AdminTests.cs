/*
 * Tests for the members the administration pages use, run against a fresh database. Most tests
 * follow the same order: seed rows through one IQuoteContext, then call a controller built on a
 * new context, then check the stored result through yet another context. Because of this, the
 * assertions read what was actually stored and not entities still tracked in memory. Two tests
 * work over HTTP instead. One sends a jobs client to an in-process handler that makes up the
 * response. The other reads, through the hosted API, log entries that DataExchangeWriteLog has
 * just written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>Members the administration pages call, on IQuoteContext over a fresh SQLite file.</summary>
    public class AdminTests
    {
        [Fact]
        public void HardwareKeyFromTheStoreIsGivenToTheGroupNotCopied()
        {
            // Starts over on a fresh database, so the counts asserted at the end include only the
            // rows this test seeds.
            TestDatabase.Fresh(true);
            Guid groupId;
            using (var db = new IQuoteContext())
            {
                var owner = new LoginUser { LogName = "cliente", Tipo = TipoUser.Customer };
                db.LoginUsers.Add(owner);
                // A license with a serial number but no group: this is the unassigned key the
                // controller should find and hand to the group.
                db.LicensesUsers.Add(new LicenseUser { SerialNumber = "HW-0001" });
                // Saved before the group is built, so that owner.Id, read on the next line, is the
                // id of the stored user.
                db.SaveChanges();
                var group = new LicenseGroup { RifUser_Id = owner.Id, TipoLicenza = TipoLicenza.Rent, Stato = StatoLicenza.Attiva };
                db.LicensesGroups.Add(group);
                db.SaveChanges();
                groupId = group.Id;
            }

            LicenseGroup pageGroup;
            // The group is loaded through its own controller and context, so the instance later
            // attached to the new license comes from a different context than the one that saves
            // it.
            using (var groups = new LicenseGroupController(new IQuoteContext()))
                pageGroup = groups.FindById(groupId);

            using (var controller = new LicenseUserController(new IQuoteContext()))
            {
                // Before the post there is exactly one unassigned license, its serial is the one
                // offered, and the group has no active license.
                Assert.Equal(1, controller.CountUnassignedLicenses());
                string serial = controller.FindSerialNumberWithGroup();
                Assert.Equal("HW-0001", serial);
                Assert.False(controller.HasActiveLicense(groupId));

                // An empty id together with the existing serial; the checks below show that the
                // existing row is given to the group rather than a second license being inserted.
                controller.PostLicenseUser(Guid.Empty, new LicenseUser
                {
                    SerialNumber = serial, GroupMembership = pageGroup, Stato = StatoLicenza.Attiva, DataScadenza = DateTime.UtcNow.AddDays(30)
                });
            }

            using (var controller = new LicenseUserController(new IQuoteContext()))
            {
                // After the post no license is left unassigned, and the serial now points at the
                // group, which counts as active because its status is active and its expiry is 30
                // days away.
                Assert.Equal(0, controller.CountUnassignedLicenses());
                Assert.Null(controller.FindSerialNumberWithGroup());
                Assert.Equal(groupId, controller.FindLicenseUserBySerial("HW-0001").GroupMembership_Id);
                Assert.True(controller.HasActiveLicense(groupId));
            }
            using (var db = new IQuoteContext())
            {
                // One license and one group: saving the group loaded from the other context did
                // not insert a copy of it.
                Assert.Equal(1, db.LicensesUsers.Count());
                Assert.Equal(1, db.LicensesGroups.Count());
            }
        }

        [Fact]
        public void ExpiredLicenceIsNotActive()
        {
            TestDatabase.Fresh(true);
            Guid groupId;
            using (var db = new IQuoteContext())
            {
                var group = new LicenseGroup { Stato = StatoLicenza.Attiva };
                db.LicensesGroups.Add(group);
                db.SaveChanges();
                groupId = group.Id;
                // Active status, but it expired a day ago, so this row does not make the group
                // active.
                db.LicensesUsers.Add(new LicenseUser { TemporarySN = "SW-1", GroupMembership_Id = groupId, Stato = StatoLicenza.Attiva, DataScadenza = DateTime.UtcNow.AddDays(-1) });
                // Blocked and with no expiry date; this row does not count either, so
                // HasActiveLicense must return false.
                db.LicensesUsers.Add(new LicenseUser { TemporarySN = "SW-2", GroupMembership_Id = groupId, Stato = StatoLicenza.Bloccata });
                db.SaveChanges();
            }
            using (var controller = new LicenseUserController(new IQuoteContext()))
                Assert.False(controller.HasActiveLicense(groupId));
        }

        [Fact]
        public void RolesAreNotOfferedTheUserOnlyPermissions()
        {
            TestDatabase.Fresh(true);
            using (var db = new IQuoteContext())
            {
                // B is added before A, so the ordered result below shows that the list is sorted
                // by Codice and not by insertion order.
                db.Permessi.Add(new Permesso { Codice = "B", Descrizione = "Offerte" });
                db.Permessi.Add(new Permesso { Codice = "A", Descrizione = "Aggiornamenti", DisabilitaAggiornamenti = true });
                db.SaveChanges();
            }
            using (var controller = new PermessoController(new IQuoteContext()))
            {
                Assert.Equal(new[] { "A", "B" }, controller.GetFilteredPermessi(false).Select(p => p.Codice));
                // With true, the permission flagged DisabilitaAggiornamenti is left out; with
                // false, both are listed.
                Assert.Equal(new[] { "B" }, controller.GetFilteredPermessi(true).Select(p => p.Codice));
            }
        }

        [Fact]
        public void InformationHiddenAndShownAgainForAWorkgroup()
        {
            TestDatabase.Fresh(true);
            Guid infoId = Guid.NewGuid(), workgroupId = Guid.NewGuid();
            using (var controller = new InformazioneVisibilityController(new IQuoteContext()))
            {
                // Hiding the same information for the same workgroup twice succeeds both times.
                Assert.True(controller.DeleteOrCreateRecord(infoId, false, workgroupId));
                Assert.True(controller.DeleteOrCreateRecord(infoId, false, workgroupId));
            }
            using (var db = new IQuoteContext())
                Assert.Equal(1, db.InformazioniVisibility.Count(v => v.Informazione_Id == infoId && v.Workgroup_Id == workgroupId));
            using (var controller = new InformazioneVisibilityController(new IQuoteContext()))
                Assert.True(controller.DeleteOrCreateRecord(infoId, true, workgroupId));
            using (var db = new IQuoteContext())
                Assert.Equal(0, db.InformazioniVisibility.Count());
        }

        [Fact]
        public void NewInformationAsTheInformationsPageSavesItIsStored()
        {
            TestDatabase.Fresh(true);
            using (var db = new IQuoteContext())
            {
                // The tenant named by IQuoteContext.TENANTIQUOTENAME is seeded before the
                // information is posted through the controller.
                db.Tenants.Add(new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME });
                db.SaveChanges();
            }
            var informazione = new Informazione { Status = Stato.Attivo, Dataupdate = DateTime.Now, Type = TipoInformazione.Porto, Descrizione = new ValoreLocalizzato { DescrizioneBase = "Franco destino" } };
            using (var controller = new InformazioneController(new IQuoteContext()))
                controller.PostInformazione(Guid.Empty, informazione);
            using (var db = new IQuoteContext())
                Assert.Equal("Franco destino", db.Informazioni.Include("Descrizione").Single(i => i.Id == informazione.Id).Descrizione.DescrizioneBase);
        }

        [Fact]
        public void TicketAndFirstMessageAsTheTicketsPageSavesThem()
        {
            TestDatabase.Fresh(true);
            LoginUser customer, other;
            using (var db = new IQuoteContext())
            {
                customer = new LoginUser { LogName = "cliente", Tipo = TipoUser.Customer };
                other = new LoginUser { LogName = "altro", Tipo = TipoUser.Customer };
                db.LoginUsers.Add(customer);
                db.LoginUsers.Add(other);
                db.SaveChanges();
            }

            // The ticket refers to a user loaded in an earlier context; the count of two users at
            // the end shows that the user was not inserted again.
            var ticket = new SupportTicket { Subject = "Listino non aggiornato", PhoneTicket = 12345, DataCreazione = DateTime.UtcNow, RifUtenteCreazione = customer, Stato = TicketState.Open };
            using (var controller = new SupportTicketController())
                controller.PostSupportTicket(Guid.Empty, ticket);
            Assert.NotEqual(Guid.Empty, ticket.Id);
            using (var details = new SupportTicketDetailController())
            {
                details.PostSupportTicketDetail(Guid.Empty, new SupportTicketDetail { Content = "primo", DataCreazione = DateTime.UtcNow, RifSupportTicket = ticket, RifUtenteCreazione = customer });
                details.PostSupportTicketDetail(Guid.Empty, new SupportTicketDetail { Content = "risposta", DataCreazione = DateTime.UtcNow.AddMinutes(1), RifSupportTicket = ticket, RifUtenteCreazione = other });
            }

            using (var details = new SupportTicketDetailController())
            {
                Assert.Equal(2, details.CountDetailsForTicket(ticket.Id));
                Assert.Equal("primo", details.GetFirstDetailForTicket(ticket.Id).Content);
                // Messages come in creation order; CanEditInDIM is true for the message written by
                // the given user and false for the reply written by the other user.
                Assert.Equal(new[] { true, false }, details.ListDetailsForTicket(ticket.Id, customer.Id).Select(d => d.CanEditInDIM));
            }
            using (var controller = new SupportTicketController())
            {
                Assert.True(controller.TicketNumberExists(12345));
                Assert.False(controller.TicketNumberExists(54321));
                // While the ticket is open it is listed with false and not with true; the other
                // user, who did not create it, has none.
                Assert.Single(controller.GetUserTickets(customer, false));
                Assert.Empty(controller.GetUserTickets(other, true));

                // After the ticket is marked Fixed and saved, it moves from the false list to the
                // true list.
                ticket.Stato = TicketState.Fixed;
                controller.PutSupportTicket(ticket.Id, ticket);
                Assert.Empty(controller.GetUserTickets(customer, false));
                Assert.Single(controller.GetUserTickets(customer, true));
            }
            using (var db = new IQuoteContext())
                Assert.Equal(2, db.LoginUsers.Count());
        }

        [Fact]
        public void EnablingAllListsGivesEachWorkgroupOfTheTenantEachOfItsListsOnce()
        {
            TestDatabase.Fresh(true);
            // Two workgroups belong to the current tenant and one belongs to another tenant; only
            // w1 starts out with a list.
            var tenant = new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME };
            var other = new Tenant { Descrizione = "Altro" };
            var w1 = new Workgroup { Descrizione = "W1", Tenant = tenant };
            var w2 = new Workgroup { Descrizione = "W2", Tenant = tenant };
            var wOther = new Workgroup { Descrizione = "W3", Tenant = other };
            var l1 = new Listino { Descrizione = "L1" };
            var l2 = new Listino { Descrizione = "L2" };
            using (var db = new IQuoteContext())
            {
                db.Workgroups.AddRange(new[] { w1, w2, wOther });
                var t1 = new TenantListino { Tenant = tenant, Listino = l1 };
                db.TenantsListini.Add(t1);
                db.TenantsListini.Add(new TenantListino { Tenant = tenant, Listino = l2 });
                db.WorkgroupsTenantListini.Add(new WorkgroupTenantListino { Workgroup = w1, TenantListino = t1 });
                db.SaveChanges();
            }

            using (var controller = new WorkgroupTenantListinoController())
            {
                // Before the sync, only w1 is linked to L1.
                Assert.Equal(new[] { w1.Id }, controller.GetWorkgroupIdsByListino(l1.Id));
                Assert.True(controller.SyncWorkgroupListini(new IQuoteContext().CurrentTenant));
            }
            using (var db = new IQuoteContext())
            {
                // Two workgroups times two lists gives four links; the existing link between w1
                // and L1 was not duplicated, and the other tenant's workgroup got no link.
                Assert.Equal(4, db.WorkgroupsTenantListini.Count());
                Assert.Equal(0, db.WorkgroupsTenantListini.Count(w => w.Workgroup_Id == wOther.Id));
            }
            using (var controller = new WorkgroupTenantListinoController())
                Assert.Equal(new[] { w1.Id, w2.Id }.OrderBy(g => g), controller.GetWorkgroupIdsByListino(l2.Id).OrderBy(g => g));
        }

        [Fact]
        public void QuantitiesAndConnectionPropertiesForTheDropDowns()
        {
            TestDatabase.Fresh(true);
            var tipo = new TipoAllacciamento();
            var altro = new TipoAllacciamento();
            using (var db = new IQuoteContext())
            {
                db.Grandezze.Add(new Grandezza { Descrizione = "Pressione" });
                db.Grandezze.Add(new Grandezza { Descrizione = "Lunghezza" });
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { TipoAllacciamento = tipo, Proprieta = new Proprieta { InternalName = "DN" } });
                db.ProprietaTipiAllacciamenti.Add(new ProprietaTipoAllacciamento { TipoAllacciamento = altro, Proprieta = new Proprieta { InternalName = "PN" } });
                db.SaveChanges();
            }

            var bll = new velsaVex.BLL.OfferteTestataBLL();
            // A "Non Utilizzato" entry with Guid.Empty as its id comes first, followed by the
            // stored quantities sorted by description.
            Assert.Equal(new[] { "Non Utilizzato", "Lunghezza", "Pressione" }, bll.GetGrandezze().Select(g => g.Descrizione));
            Assert.Equal(Guid.Empty, bll.GetGrandezze()[0].Id);
            // Only the properties linked to the requested connection type are returned; the PN
            // property of the other type is left out.
            Assert.Equal(new[] { "DN" }, bll.GetProprietaTipoAllacciamento(tipo.Id).Select(p => p.Proprieta.InternalName));
        }

        [Fact]
        public void LastHolderOfTheAdminPermissionMayNotLoseIt()
        {
            TestDatabase.Fresh(true);
            Guid admin, user;
            using (var db = new IQuoteContext())
            {
                // The admin is not added on its own; it is stored through the PermessoUtente
                // graph, which makes it the only user holding the AD permission.
                var amministratore = new LoginUser { LogName = "admin", Tipo = TipoUser.SuperUser, Status = Stato.Attivo };
                var utente = new LoginUser { LogName = "mrossi", Tipo = TipoUser.Customer, Status = Stato.Attivo };
                db.LoginUsers.Add(utente);
                db.PermessiUtenti.Add(new PermessoUtente { Permesso = new Permesso { Codice = "AD", Descrizione = "Amministrazione" }, Utente = amministratore, AccessoConsentito = true });
                db.SaveChanges();
                admin = amministratore.Id;
                user = utente.Id;
            }
            // Users.aspx refuses a save that leaves out the admin permission when this is false.
            using (var controller = new LoginController(new IQuoteContext()))
            {
                // False for the only user holding the permission and true for a user who does not
                // hold it.
                Assert.False(controller.HasPermission(admin));
                Assert.True(controller.HasPermission(user));
            }
        }

        /// <summary>A server that answers a POST as the application's routes do: 201 Created, at the new record's address.</summary>
        class CreatingServer : HttpMessageHandler
        {
            /// <summary>
            /// Fixed for each handler instance, so the test can compare the id the client returns
            /// with it.
            /// </summary>
            public readonly Guid Created = Guid.NewGuid();

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // A POST gets 201, any other method gets 200, and either way the Location header
                // points at /api/Jobs/ followed by the created id.
                var response = new HttpResponseMessage(request.Method == HttpMethod.Post ? HttpStatusCode.Created : HttpStatusCode.OK);
                response.Headers.Location = new Uri(request.RequestUri, "/api/Jobs/" + Created);
                return Task.FromResult(response);
            }
        }

        /// <summary>The jobs client of Administration/Jobs.aspx, sending to the given server.</summary>
        class JobClientOf : velsaVex.Clients.JobClient
        {
            /// <summary>
            /// The configuration holds the keys Work, Username and Password, all empty; the client
            /// is then replaced, so every request goes to the given handler rather than to the
            /// network.
            /// </summary>
            public JobClientOf(HttpMessageHandler server) : base(null, new Dictionary<string, string> { { "Work", "" }, { "Username", "" }, { "Password", "" } })
            {
                client = new HttpClient(server) { BaseAddress = new Uri("http://127.0.0.1/") };
            }
        }

        [Fact]
        public void JobPutWithAnEmptyIdGivesTheIdTheServerCreated()
        {
            var server = new CreatingServer();
            using (var jobs = new JobClientOf(server))
                Assert.Equal(server.Created, jobs.PutElement(Guid.Empty, new Job { Parameters = new List<JobParameter>() }).Result);
        }

        [Fact]
        public void LogViewerListsAndReadsTheLogsTheWriterWrites()
        {
            TestDatabase.Fresh(true);
            // Log files are named after today's date in yyyyMMdd form, and a new Guid makes the
            // message easy to find among other entries.
            string day = DateTime.Today.ToString("yyyyMMdd"), mark = Guid.NewGuid().ToString();
            Guid job = Guid.NewGuid();
            // One entry is written to the general log and one is tied to the job id; they are read
            // back by day and by job at the end.
            new DataExchangeWriteLog { ErrorID = 24, ErrorMessage = mark }.WriteLogEntry();
            new DataExchangeWriteLog(job) { ErrorID = 24, ErrorMessage = mark }.WriteLogEntry();

            using (HttpClient client = TestDatabase.Host())
            {
                // The list of logs includes today's file, and each log's content, returned as a
                // JSON string, contains the message that was written.
                Assert.Contains(day + ".txt", JsonConvert.DeserializeObject<List<string>>(client.GetStringAsync("api/logsviewer/GetLogs").Result));
                Assert.Contains(mark, JsonConvert.DeserializeObject<string>(client.GetStringAsync("api/logsviewer/GetLogContent/" + day).Result));
                Assert.Contains(mark, JsonConvert.DeserializeObject<string>(client.GetStringAsync("api/logsviewer/GetJobLogContent/" + job).Result));
            }
        }
    }
}
