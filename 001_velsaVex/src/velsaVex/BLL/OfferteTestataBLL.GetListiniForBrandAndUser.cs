/*
 * Builds the view lists used when working with offer headers: the price lists a workgroup user can
 * be granted or revoked for a brand, the brand managers a request can go to, and a user's brand
 * requests with registry data added. Each method creates its controllers on the spot and reads
 * through them. It then drops records whose status is Cancellato, sorts, and copies the rest into
 * view wrappers. GetListiniForBrandAndUser marks the workgroup's linked price lists as granted,
 * appends the brand's remaining lists as not granted, and then narrows the result for brand
 * managers and system-group brands. Several invalid or empty cases return null instead of an empty
 * list, so callers must handle both.
 */
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        public List<ListinoWithGrantRevoke> GetListiniForBrandAndUser(Guid? UserId, Guid? BrandId, Guid DIMUserId, string CurrentCulture, bool IsGroupInserting)
        {
            // Missing or empty user or brand ids give null. An unknown brand, by contrast, gives
            // an empty list.
            if (UserId == null || UserId == Guid.Empty || BrandId == null || BrandId == Guid.Empty)
                return null;

            var userAnagWorkGroupController = new UserAnagraficaWorkgroupController();
            // UserId is resolved as a user-workgroup record. Without a workgroup there is nothing
            // to grant against, so the method stops with null.
            var user = userAnagWorkGroupController.FindWorkgroupById((Guid)UserId);

            if (user == null || user.RifWorkgroup == null)
                return null;

            var workgroupUserListinoController = new WorkgroupTenantListinoController();
            // These workgroup links to tenant price lists for the brand become the granted entries
            // below.
            var TenantWorkgroupListini = workgroupUserListinoController.GetByBrandAndWorkgroup((Guid)BrandId, user.RifWorkgroup.Id);
            List<ListinoWithGrantRevoke> Listini = new List<ListinoWithGrantRevoke>();
            var listinoController = new ListinoController();
            List<Listino> allTenantListini = new List<Listino>();

            var brandController = new BrandController();
            var brand = brandController.FindBrandById((Guid)BrandId);
            if (brand == null)
            {
                return new List<ListinoWithGrantRevoke>();
            }

            // A SystemGroup brand collects its lists through the group query, which can take in
            // lists from other brands. Any other brand type reads only its own lists.
            if (brand.Tipo == TipoBrand.SystemGroup)
            {
                allTenantListini = listinoController.GetListiniForGroup((Guid)BrandId);
            }
            else
            {
                allTenantListini = listinoController.GetListiniByBrand((Guid)BrandId);
            }


            // When the brand has no lists, the result is null even if the workgroup has links.
            if (allTenantListini == null || (allTenantListini != null && allTenantListini.Count == 0))
            {
                return null;
            }

            //NOTE::Sia per anagrafiche di tipo operatore che Brand allora abbiamo un workgroup esplicitamente definito 
            // con un listino almeno...
            foreach (var wgListino in TenantWorkgroupListini)
            {
                // A link counts only when its list exists, has a workgroup and is not cancelled.
                // The lookup below also drops a link whose list is missing from allTenantListini,
                // so a grant is shown only for lists the brand query returned too.
                if (wgListino.TenantListino.Listino != null && wgListino.Workgroup != null && wgListino.TenantListino.Listino.Status != Stato.Cancellato)
                {
                    //Per gestire nel caso di un listino contenuto nel workgroup che, senza un motivo apparente, non sia presente nella lista iniziale.
                    var li = allTenantListini.Where(x => x.Id == wgListino.TenantListino.Listino.Id).FirstOrDefault();
                    if (li != null)
                    {
                        // The wrapper is filled from the list reached through the link.
                        // TipoListinoInt keeps the raw enum value next to the localized label set
                        // below.
                        ListinoSerializable liWrapper = new ListinoSerializable
                        {
                            Id = wgListino.TenantListino.Listino.Id,
                            Descrizione = wgListino.TenantListino.Listino.Descrizione,
                            RifDescrizioneBrand = wgListino.TenantListino.Listino.RifIdBrand.Descrizione,
                            Class = wgListino.TenantListino.Listino.Class,
                            TipoListinoInt = (int)wgListino.TenantListino.Listino.TipoListino
                        };
                        if (wgListino.TenantListino.Listino.Valuta != null)
                            liWrapper.Valuta = wgListino.TenantListino.Listino.Valuta.Sigla;




                        // Only Costo and Standard get a localized label. Any other type leaves
                        // TipoListino unset.
                        if (wgListino.TenantListino.Listino.TipoListino == TipoListino.Costo)
                            liWrapper.TipoListino = Resources.Resource.ilcosto;
                        if (wgListino.TenantListino.Listino.TipoListino == TipoListino.Standard)
                            liWrapper.TipoListino = Resources.Resource.ilstandard;
                        // The date pattern is picked by comparing CurrentCulture with the Italian
                        // culture resource. A match uses the day-first resource pattern; any other
                        // culture uses the month-first one.
                        if (wgListino.TenantListino.Listino.DataValidita != null)
                            liWrapper.DataValidita = CurrentCulture == Resources.Resource.culturaItalian ? string.Format(Resources.Resource.dd__MM_yyyyHH__mm, wgListino.TenantListino.Listino.DataValidita) : string.Format(Resources.Resource.MM__dd_yyyyHH__mm, wgListino.TenantListino.Listino.DataValidita);
                        // Grant true marks the list as assigned. The link id is kept so that this
                        // exact workgroup link can be revoked later.
                        var listinoWrapperWithGrant = new ListinoWithGrantRevoke
                        {
                            Listino = liWrapper,
                            Grant = true,
                            WorkgroupTenantListinoId = wgListino.Id,
                            WorkgroupId = wgListino.Workgroup.Id
                        };
                        Listini.Add(listinoWrapperWithGrant);
                    }
                }
            }
            // Second pass: every non-cancelled brand list not already present is added as not
            // granted. Example: brand lists A, B, C with the workgroup linked to B give B granted,
            // then A and C ungranted.
            foreach (var tenantlist in allTenantListini)
            {
                if (tenantlist.Status != Stato.Cancellato && (Listini.Where(li => li.Listino.Id == tenantlist.Id).Any()) == false)
                {
                    ListinoSerializable liWrapper = new ListinoSerializable
                    {
                        Id = tenantlist.Id,
                        Descrizione = tenantlist.Descrizione,
                        Class = tenantlist.Class,
                        TipoListinoInt = (int)tenantlist.TipoListino
                    };
                    if (tenantlist.Valuta != null)
                        liWrapper.Valuta = tenantlist.Valuta.Sigla;


                    if (tenantlist.TipoListino == TipoListino.Costo)
                        liWrapper.TipoListino = Resources.Resource.ilcosto;
                    if (tenantlist.TipoListino == TipoListino.Standard)
                        liWrapper.TipoListino = Resources.Resource.ilstandard;
                    if (tenantlist.DataValidita != null)
                        liWrapper.DataValidita = CurrentCulture == Resources.Resource.culturaItalian ? string.Format(Resources.Resource.dd__MM_yyyyHH__mm, tenantlist.DataValidita) : string.Format(Resources.Resource.MM__dd_yyyyHH__mm, tenantlist.DataValidita);
                    liWrapper.RifDescrizioneBrand = tenantlist?.RifIdBrand?.Descrizione;
                    // Ungranted entries have no link id. They carry the user's workgroup id so
                    // that a later grant knows which workgroup to target.
                    var listinoWrapperWithoutGrant = new ListinoWithGrantRevoke
                    {
                        Listino = liWrapper,
                        Grant = false,
                        WorkgroupTenantListinoId = null,
                        WorkgroupId = user.RifWorkgroup.Id
                    };
                    Listini.Add(listinoWrapperWithoutGrant);
                }
            }
            if (Listini != null)
            {
                if (Listini.Count > 0)
                {
                    // Sorting by description happens only when every description is non-empty. One
                    // empty description keeps the build order: granted entries first, then the
                    // rest in query order.
                    if (Listini.Any(li => String.IsNullOrEmpty(li.Listino.Descrizione) == true) == false)
                    {
                        Listini = Listini.OrderBy(li => li.Listino.Descrizione).ToList();
                    }
                }
            }
            var loginController = new LoginController();
            // DIMUserId is looked up as a login user. Only a BrandManager gets the extra
            // restriction below; other users, or no user found, fall through to the system-group
            // step.
            var dimUser = loginController.FindLoginUserById(DIMUserId);
            if (dimUser != null)
            {
                if (dimUser.Tipo == TipoUser.BrandManager)
                {
                    var ListinoPartecipato = new ListinoManagementController();
                    // These are the price lists this manager manages. If there are none, the
                    // result is null even when Listini has entries.
                    var listiniManager = ListinoPartecipato.GetByManager(dimUser.Id).ToList();
                    if (listiniManager == null || (listiniManager != null && listiniManager.Count == 0))
                    {
                        return null;
                    }

                    List<ListinoWithGrantRevoke> listiniForManager = new List<ListinoWithGrantRevoke>();
                    foreach (var entry in listiniManager)
                    {
                        if (entry.RifListino != null)
                        {
                            if (entry.RifListino.Status != Stato.Cancellato)
                            {
                                // Only lists found both in the manager's set and in Listini are
                                // kept. They follow the manager's order, not the description sort,
                                // and keep the grant flags built above.
                                var listinoWrapper = Listini.Where(li => li.Listino.Id == entry.RifListino.Id).FirstOrDefault();
                                if (listinoWrapper != null)
                                {
                                    //Non serve verificare il grant per il manager.
                                    listiniForManager.Add(listinoWrapper);
                                }
                            }
                        }
                    }

                    // For system-group brands, unless a group insertion is in progress, the
                    // manager's lists are passed with the brand to
                    // GroupPriceListsForSystemGroupBrand, and its result is returned.
                    if (brand.Tipo == TipoBrand.SystemGroup && IsGroupInserting == false)
                    {
                        //BISOGNA togliere i listini contenuti in un systemGroup ma che derivano da altri brand
                        //dal momento che possiamo settare solamente i listini appartenenti al brand session.
                        return GroupPriceListsForSystemGroupBrand(listiniForManager, brand);
                    }
                    else
                    {
                        return listiniForManager;
                    }

                }
            }
            //BISOGNA TOGLIERE I LISTINI DA VISUALIZZARE PER UN SYSTEM GROUP LASCIANDO STARE
            //I LISTINI DI UN SYSTEM GROUP STESSO.
            if (brand.Tipo == TipoBrand.SystemGroup && IsGroupInserting == false)
            {
                // Same system-group step as for managers, applied to the full list for all other
                // users.
                return GroupPriceListsForSystemGroupBrand(Listini, brand);
            }
            return Listini;
        }



        /// <summary>
        /// Returns the managers of a brand without cancelled entries and, in the cases checked
        /// below, without the current user.
        /// </summary>
        public List<Models.LoginUser> GetManagersForBrand(Guid BrandId, Guid CurrentUserId, Guid RequestManagerId)
        {
            // RequestManagerId is not checked for empty here. If its lookup finds no user, the
            // method still returns null through the check that follows.
            if (BrandId == Guid.Empty || CurrentUserId == Guid.Empty)
                return null;

            var brandManagementController = new BrandManagementController();
            var loginController = new LoginController();
            LoginUser CurrentLoginUser = loginController.GetUserWithActiveChildren(CurrentUserId);
            LoginUser RequestManager = loginController.GetUserWithActiveChildren(RequestManagerId);
            if (CurrentLoginUser == null || RequestManager == null)
                return null;

            // Both flags are passed to GetBrandManagers. They stay false for any user type other
            // than apex or administrator brand manager.
            bool IsBrandManagerApex = false;
            bool IsBrandManagerAdmin = false;
            if (CurrentLoginUser.Tipo == TipoUser.BrandManagerApice)
            {
                IsBrandManagerApex = true;
            }
            if (CurrentLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
            {
                IsBrandManagerAdmin = true;
            }

            List<LoginUser> brandManagers = brandManagementController.GetBrandManagers(BrandId, IsBrandManagerApex, IsBrandManagerAdmin);
            if (brandManagers != null)
            {
                if (brandManagers.Count > 0)
                {
                    // Cancelled managers are removed before the current user is taken out.
                    brandManagers.RemoveAll(m => m.Status == Stato.Cancellato);
                    // The current user is removed when they are the requested manager, or when
                    // they are an apex or administrator brand manager. Example: a plain
                    // BrandManager whose id differs from RequestManagerId stays in the list.
                    if (CurrentLoginUser.Id == RequestManagerId)
                    {
                        var currentManager = brandManagers.Where(m => m.Id == CurrentLoginUser.Id).FirstOrDefault();
                        if (currentManager != null)
                        {
                            brandManagers.Remove(currentManager);
                        }

                    }
                    else if (CurrentLoginUser.Tipo == TipoUser.BrandManagerApice)
                    {
                        var managerApex = brandManagers.Where(m => m.Id == CurrentLoginUser.Id).FirstOrDefault();
                        if (managerApex != null)
                        {
                            brandManagers.Remove(managerApex);
                        }
                    }
                    else if (CurrentLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
                    {
                        var managerAdmin = brandManagers.Where(m => m.Id == CurrentLoginUser.Id).FirstOrDefault();
                        if (managerAdmin != null)
                        {
                            brandManagers.Remove(managerAdmin);
                        }
                    }
                }
            }
            return brandManagers;
        }

        /// <summary>
        /// Returns the user's non-cancelled brand requests, newest first when dates exist, each
        /// copied into a wrapper with display fields from the requester's registry record.
        /// </summary>
        public List<RichiestaBrandWithAnagrafica> GetRichiestePending(Guid UserIdDIM)
        {
            // GetUserRequests is keyed by UserIdDIM. Cancelled requests are filtered out right
            // after.
            List<RichiestaBrand> richiestaList = new RichiestaBrandController().GetUserRequests(UserIdDIM);
            if (richiestaList != null)
            {
                richiestaList = richiestaList.Where(rc => rc.Status != Stato.Cancellato).ToList();
            }
            if (richiestaList != null)
            {
                if (richiestaList.Count > 0)
                {
                    // The list is sorted by request date descending only when at least one request
                    // has a date.
                    if (richiestaList.Any(rc => rc.Data_Richiesta != null) == true)
                    {
                        richiestaList = richiestaList.OrderByDescending(rc => rc.Data_Richiesta).ToList();
                    }
                    // The controller is created once and reused for each request's registry
                    // lookup.
                    var userAnagCont = new UserAnagraficaWorkgroupController();
                    List<RichiestaBrandWithAnagrafica> richiestaListFinal = new List<RichiestaBrandWithAnagrafica>();
                    foreach (var richiesta in richiestaList)
                    {
                        RichiestaBrandWithAnagrafica rich = new RichiestaBrandWithAnagrafica();
                        rich.Id = richiesta.Id;
                        rich.Data_Richiesta = richiesta.Data_Richiesta;
                        rich.RifBrand = richiesta.RifBrand;
                        rich.RifManager = richiesta.RifManager;
                        rich.RifUser = richiesta.RifUser;
                        rich.Stato = richiesta.Stato;
                        if (richiesta.RifUser != null)
                        {
                            // The requesting user's id is used as the key for the user-workgroup
                            // record. Address fields come from the first address, with null
                            // propagation, so a record without addresses leaves them null.
                            var userAnag = userAnagCont.FindWorkgroupById(richiesta.RifUser.Id);
                            if (userAnag != null && userAnag.RifAnagrafica != null)
                            {
                                rich.RifAnagrafica = userAnag.RifAnagrafica;
                                rich.RagioneSocialeToShow = userAnag.RifAnagrafica.Ragionesociale;
                                rich.NazioneToShow = userAnag.RifAnagrafica.Indirizzi?.FirstOrDefault()?.RifCountry?.Descrizione;
                                rich.CittaToShow = userAnag.RifAnagrafica.Indirizzi?.FirstOrDefault()?.Localita;
                                rich.IndirizzoToShow = userAnag.RifAnagrafica.Indirizzi?.FirstOrDefault()?.Indirizzo;
                                rich.ProvinciaToShow = userAnag.RifAnagrafica.Indirizzi?.FirstOrDefault()?.Sigla;
                            }
                            else
                            {
                                // Without a registry record, the display name falls back to the
                                // user's CognomeNome, and the address fields stay empty.
                                rich.RagioneSocialeToShow = richiesta.RifUser.CognomeNome;
                            }
                        }
                        richiestaListFinal.Add(rich);
                    }
                    return richiestaListFinal;
                }
            }
            // A null or empty request list after filtering gives null, not an empty list.
            return null;
        }
    }

}
