/*
 * Drops and recreates the database on each initialization, then seeds a default back-office
 * administrator. It adds one login user, thirteen permissions, one role linked to every
 * permission, and one workgroup joining the user to that role. Everything is attached to the
 * context as in-memory objects that point at each other, and a single SaveChanges at the end
 * writes them all.
 */
#pragma warning disable CS1591

namespace velsaVex.DAL
{
    using System;
    using System.Linq;

    /// <summary>
    /// Deriving from Entity Framework's DropCreateDatabaseAlways means every existing row is lost
    /// whenever the context is initialized, so anything not recreated in Seed does not survive a
    /// restart.
    /// </summary>
    public class IQuoteInitializer : System.Data.Entity.DropCreateDatabaseAlways<IQuoteContext>
    {
        /// <summary>
        /// Nothing to set up; the drop-and-recreate behaviour comes entirely from the base class.
        /// </summary>
        public IQuoteInitializer()
        {

        }

        /// <summary>
        /// Runs after the empty schema is created and builds the admin setup before anything else
        /// touches the new database.
        /// </summary>
        protected override void Seed(IQuoteContext context)
        {

            // The base seeding runs first, so the rows added below come after anything it inserts.
            base.Seed(context);

            //Crea utenze di default nel database
            var defaultUser = new velsaVex.Models.LoginUser()
            {
                Cognome = "",
                Nome = "",
                LogName = "iquote_administrator",
                LogPwd = System.Configuration.ConfigurationManager.AppSettings["DefaultAdministratorPassword"]
            };

            // The one-element list and ForEach add each user to the context, so further default
            // users can be appended to the list. The password is read from the
            // DefaultAdministratorPassword app setting; if that key is missing the indexer yields
            // null, and LogPwd is stored as null.
            new System.Collections.Generic.List<velsaVex.Models.LoginUser>
            {
             defaultUser
            }.ForEach(utente => context.LoginUsers.Add(utente));




            // Each permission gets Guid.NewGuid() as its Id, so ids change on every rebuild. Code
            // that must find a permission across rebuilds has to match on Codice rather than on
            // Id.
            velsaVex.Models.Permesso permessoPreventivi = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Quote_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area preventivi del backoffice.",
                Id = Guid.NewGuid()
            };

            // The permission goes into the context's tracked set but is not written yet. The local
            // variable is kept so the role link below can point at this same instance.
            context.Permessi.Add(permessoPreventivi);

            velsaVex.Models.Permesso permessoAnagrafiche = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Anagra_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area anagrafiche del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoAnagrafiche);

            velsaVex.Models.Permesso permessoIQuote = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Iqt_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area iQuote del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoIQuote);

            velsaVex.Models.Permesso permessoConfigurazione = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Settin_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area configurazione del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoConfigurazione);

            velsaVex.Models.Permesso permessoOfferte = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Offert_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area offerte pubblicate del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoOfferte);

            velsaVex.Models.Permesso permessoRegoleSconto = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Rules_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area regole sconto del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoRegoleSconto);

            velsaVex.Models.Permesso permessoReportMargine = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Margin_Full",
                Descrizione = "Accesso completo in lettura/scrittura all'area report margine del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoReportMargine);


            velsaVex.Models.Permesso permessoPrezzoAcquistoListino = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_APrz_Full",
                Descrizione = "Accesso completo in lettura/scrittura alle pagine per la gestione dei prezzi di acquisto listino del backoffice.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoPrezzoAcquistoListino);


            velsaVex.Models.Permesso permessoModuloCRMAttivitaCRM = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_CrmMod_Full",
                Descrizione = "Accesso completo in lettura/scrittura alle pagine di attività del modulo CRM.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoModuloCRMAttivitaCRM);


            velsaVex.Models.Permesso permessoOpportunita = new velsaVex.Models.Permesso()
            {
                Codice = "Iqbo_Opply_Full",
                Descrizione = "Accesso completo alle funzioni del/i CRM configurati per l'ambiente, compreso il modulo CRM iQuote.",
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoOpportunita);


            // The code and description of this permission and the next two are looked up at run
            // time through GetParameterName with separate numeric keys. Their text therefore
            // cannot be read here, and a changed key changes what is seeded.
            velsaVex.Models.Permesso permessoAggiuntivo1 = new velsaVex.Models.Permesso()
            {
                Codice = ResourceStrings.StringTable.GetParameterName(917347),
                Descrizione = ResourceStrings.StringTable.GetParameterName(917352),
                Id = Guid.NewGuid()
            };

            // Added like the hard-coded permissions; it gets its own Guid and, further down, its
            // own link to the admin role.
            context.Permessi.Add(permessoAggiuntivo1);


            velsaVex.Models.Permesso permessoAggiuntivo2 = new velsaVex.Models.Permesso()
            {
                Codice = ResourceStrings.StringTable.GetParameterName(917391),
                Descrizione = ResourceStrings.StringTable.GetParameterName(917396),
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoAggiuntivo2);


            velsaVex.Models.Permesso permessoAggiuntivo3 = new velsaVex.Models.Permesso()
            {
                Codice = ResourceStrings.StringTable.GetParameterName(917429),
                Descrizione = ResourceStrings.StringTable.GetParameterName(917434),
                Id = Guid.NewGuid()
            };

            context.Permessi.Add(permessoAggiuntivo3);

            //Ruoli
            velsaVex.Models.Ruolo ruoloAdmin = new velsaVex.Models.Ruolo()
            {
                Descrizione = "Ruolo - Admin Backoffice",
                Id = Guid.NewGuid()
            };
            
            // This one role is the target of every permission link below, so it ends up with all
            // thirteen permissions.
            context.Ruoli.Add(ruoloAdmin);


            //SpPermessiRuoli
            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoPreventivi,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            // Each link sets the Permesso and Ruolo navigation properties to the tracked instances
            // instead of key values. Entity Framework works out the foreign keys and inserts
            // parents before the link rows when the changes are saved.
            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoAnagrafiche,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoIQuote,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoConfigurazione,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoOfferte,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoRegoleSconto,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoReportMargine,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoPrezzoAcquistoListino,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoModuloCRMAttivitaCRM,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoOpportunita,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoAggiuntivo1,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoAggiuntivo2,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });

            // This is the last of thirteen links, one for each permission created above. A newly
            // added permission needs its own link here, or the admin role will not hold it.
            context.PermessiRuoli.Add(new velsaVex.Models.PermessoRuolo()
            {
                Permesso = permessoAggiuntivo3,
                Ruolo = ruoloAdmin,
                Id = Guid.NewGuid()
            });


            //Workgroup
            velsaVex.Models.Workgroup workgroupAdmin = new velsaVex.Models.Workgroup()
            {
                Descrizione = "Workgroup - Admin Backoffice",
                Id = Guid.NewGuid()
            };

            // After the workgroup is added, a WorkgroupUtente row ties the default user, the admin
            // role and this workgroup together, and through it the user gets the role's
            // permissions. The single SaveChanges that follows writes every pending row in one
            // call. If any insert fails it throws and, because Entity Framework runs the save in a
            // transaction, none of the seed data is kept.
            context.Workgroups.Add(workgroupAdmin);


            //WorkgroupUtenti
            context.WorkgroupsUtenti.Add(new velsaVex.Models.WorkgroupUtente()
            {
                LoginUser = defaultUser,
                Ruolo = ruoloAdmin,
                Workgroup = workgroupAdmin
            });


            //SALVA IL TUTTO
            context.SaveChanges();
        }
    }
}
