/*
 * Builds the lookup lists that feed dropdowns and grids: properties, units of measure, quantities,
 * connection types and symbols, localized descriptions, languages, display options and
 * permissions. Each method creates its own controller, fetches records and then sorts, filters or
 * adds a placeholder before returning, so no state is shared between calls and they can be called
 * in any order. GetSymbolFiles also checks the file system for each language's image and block
 * file. The two permission methods merge the full permission catalogue with the grants held by one
 * role or one user.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.IO;
using Newtonsoft.Json;
using System.Windows.Forms;
using velsaVex.DAL;
using velsaVex.Controllers;

#endregion

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        #region Metodi

        #region Riempimento della DropDownList delle proprietà

        /// <summary>
        /// Returns the properties in Codice order, keeping only those whose ApplicaSempre is false.
        /// If the controller returns null, null is passed back unchanged rather than as an empty
        /// list.
        /// </summary>
        public List<Models.Proprieta> GetNotSystemProperties()
        {
            ProprietaController o = new ProprietaController();
            List<Models.Proprieta> list = o.GetRecordsWithUnit();

            if (list != null)
            {
                // Sorting comes before filtering, but Where keeps the order, so the result is
                // still sorted by Codice.
                list = list.OrderBy(k => k.Codice).ToList();
                //e non devono essere quelle di sistema per cui non possono essere cancellate o aggiunte
                list = list.Where(prop => prop.ApplicaSempre == false).ToList();
            }

            return list;
        }

        /// <summary>
        /// Same source and ordering as GetNotSystemProperties but without the ApplicaSempre filter,
        /// so it includes the entries that one leaves out.
        /// </summary>
        public List<Models.Proprieta> GetProperties()
        {
            ProprietaController oController = new ProprietaController();
            List<Models.Proprieta> list = oController.GetRecordsWithUnit();

            if (list != null)
            {
                list = list.OrderBy(k => k.Codice).ToList();
            }

            return list;
        }

        #endregion

        #region Riempimento della DropDownList dell'unità di misura

        /// <summary>
        /// Returns all units with a "Non Utilizzato" placeholder at index 0, whose Id is
        /// Guid.Empty. A null from the controller is returned as null with no placeholder.
        /// </summary>
        public List<Models.UnitaMisura> GetUnitaMisura()
        {
            UnitaMisuraController o = new UnitaMisuraController();
            List<Models.UnitaMisura> list = o.GetAll();

            if (list != null)
            {
                if (list.Count > 0)
                {
                    // Sorting by Descrizione is skipped when the list already holds an entry
                    // described as "Non Utilizzato"; in that case the controller's order is kept.
                    if (!list.Where(q => q.Descrizione == "Non Utilizzato").Any())
                    {
                        list = list.OrderBy(k => k.Descrizione).ToList();
                    }
                }
            }

            // The placeholder is inserted whenever the list is not null, including when it is
            // empty, so an empty source gives a one-item list.
            if (list != null)
            {
                list.Insert(0, new Models.UnitaMisura() { Id = Guid.Empty, Descrizione = "Non Utilizzato", Sigla = "Non Utilizzato" });
            }

            return list;
        }

        /// <summary>
        /// Gives the units without the placeholder, ordered by Sigla rather than by Descrizione as
        /// in GetUnitaMisura.
        /// </summary>
        public List<Models.UnitaMisura> GetUnitaMisuraWithoutNull()
        {
            UnitaMisuraController o = new UnitaMisuraController();
            List<Models.UnitaMisura> list = o.GetAll();

            if (list != null)
            {
                list = list.OrderBy(k => k.Sigla).ToList();
            }

            return list;
        }

        #endregion

        #region Riempimento della DropDownList della grandezza

        /// <summary>
        /// Puts a "Non Utilizzato" entry with Guid.Empty as its Id ahead of the records, in the
        /// order GetSortedRecords gives them.
        /// </summary>
        public List<Models.Grandezza> GetGrandezze()
        {
            GrandezzaController o = new GrandezzaController();
            List<Models.Grandezza> list = o.GetSortedRecords();

            list.Insert(0, new Models.Grandezza() { Id = Guid.Empty, Descrizione = "Non Utilizzato" });

            return list;
        }

        /// <summary>
        /// Re-sorts by Descrizione whatever order GetSortedRecords used, and adds no placeholder.
        /// </summary>
        public List<Models.Grandezza> GetGrandezzeWithoutNull()
        {
            GrandezzaController o = new GrandezzaController();
            List<Models.Grandezza> list = o.GetSortedRecords();

            if (list != null)
            {
                list = list.OrderBy(k => k.Descrizione).ToList();
            }

            return list;
        }

        #endregion

        #region Riempimento del GridView delle proprietà delle righe

        /// <summary>
        /// Passes the controller's ordered list through unchanged; any null or empty result reaches
        /// the caller as is.
        /// </summary>
        public List<Models.ProprietaRigaOfferta> GetProprietaRigaOfferta()
        {
            ProprietaRigaOffertaController o = new ProprietaRigaOffertaController();
            return o.ListRecordsOrdered();
        }

        #endregion

        #region Riempimento del GridView delle proprietà delle testate

        /// <summary>
        /// Pass-through to the controller's ordered load, with no further sorting or filtering.
        /// </summary>
        public List<Models.ProprietaTestataOfferta> GetProprietaTestataOfferta()
        {
            ProprietaTestataOffertaController o = new ProprietaTestataOffertaController();
            return o.LoadRecordsOrdered();
        }

        #endregion

        #region Riempimento del GridView articoli

        /// <summary>
        /// Pass-through with no sorting; the order is whatever GetRecordList returns.
        /// </summary>
        public List<Models.ProprietaArticolo> GetProprietaArticolo()
        {
            ProprietaArticoloController o = new ProprietaArticoloController();
            return o.GetRecordList();
        }

        #endregion

        #region Riempimento del GridView anagrafiche

        /// <summary>
        /// Pass-through of every property record kept for anagrafiche, in the controller's order.
        /// </summary>
        public List<Models.ProprietaAnagrafica> GetProprietaAnagrafica()
        {
            ProprietaAnagraficaController o = new ProprietaAnagraficaController();
            return o.GetAll();
        }

        #endregion

        #region Riempimento della DropDownList dei tipi di allacciamento per il form Tipo Allacciamento


        /// <summary>
        /// Returns every connection type from the controller, unsorted.
        /// </summary>
        public List<Models.TipoAllacciamento> GetTipiAllacciamento()
        {
            TipoAllacciamentoController oController = new TipoAllacciamentoController();
            return oController.GetAll();
        }

        #endregion

        #region Riempimento della DropDownList dell'allacciamento

        /// <summary>
        /// Lang is passed on as the LCID that selects the language of the connections returned.
        /// </summary>
        public List<Models.Allacciamento> GetAllacciamenti(int Lang)
        {
            AllacciamentoController oController = new AllacciamentoController();
            return oController.GetAllacciamentiByLcid(Lang);
        }

        /// <summary>
        /// Id is the connection type whose property records are fetched.
        /// </summary>
        public List<Models.ProprietaTipoAllacciamento> GetProprietaTipoAllacciamento(Guid Id)
        {
            ProprietaTipoAllacciamentoController oController = new ProprietaTipoAllacciamentoController();
            return oController.GetRecordsByTipo(Id);
        }

        #endregion

        #region Riempimento della DropDownList dei simboli dell'allacciamento

        /// <summary>
        /// WorkgroupId is nullable and is passed on unchanged, so any meaning of a null value is
        /// decided by GetByAllacciamento.
        /// </summary>
        public List<Models.AllacciamentoSimbolo> GetSimboliAllacciamento(Guid Id, Guid? WorkgroupId)
        {
            AllacciamentoSimboloController oController = new AllacciamentoSimboloController();

            return oController.GetByAllacciamento(Id, WorkgroupId);
        }

        /// <summary>
        /// Produces one entry per language for the symbol with the given Id, telling which of its
        /// image and block files exist on disk for that language, sorted by language description.
        /// </summary>
        public List<AllacciamentoSimboloFile> GetSymbolFiles(Guid Id)
        {
            List<AllacciamentoSimboloFile> Result = new List<AllacciamentoSimboloFile>();

            /* effettuo il ciclo in tutte le lingue */
            LinguaController oLinguaController = new LinguaController();
            List<Models.Lingua> languages = oLinguaController.GetRecords().ToList();

            AllacciamentoSimboloController oAllacciamentoSimboloController = new AllacciamentoSimboloController();
            Models.AllacciamentoSimbolo simbolo = oAllacciamentoSimboloController.FindRecordWithRelations(Id);
            // The symbol is read once before the loop; only the language part of the path changes
            // on each pass.
            foreach (Models.Lingua language in languages)
            {
                string CompleteSymbolPath = Path.Combine(IQuoteContext.LibPath, FolderNameConstants.AllacciamentoSimboli);

                // Files are kept under the library path in separate image and block folders, each
                // split by the language's DescrizioneBreve and named after the symbol. For symbol
                // S1 and short description EN the image is looked for as Images\EN\S1 plus the png
                // extension, below LibPath and the AllacciamentoSimboli folder.
                string filenameimmagine = Path.Combine(CompleteSymbolPath, FolderNameConstants.Images, language.DescrizioneBreve, simbolo.Simbolo + ExtensionsConstants.Png);
                string filenameblocco = Path.Combine(CompleteSymbolPath, FolderNameConstants.Blocks, language.DescrizioneBreve, simbolo.Simbolo + ExtensionsConstants.Dxf);

                // The entry's Id is the language's Id, not the symbol's, so within one result each
                // entry is told apart by its language.
                AllacciamentoSimboloFile allacciamento = new AllacciamentoSimboloFile
                {
                    Id = language.Id,
                    Lingua = language,
                    Simbolo = simbolo.Simbolo,
                    Level = simbolo.Level
                };

                // Only the bare file name is stored when the file exists; a missing file leaves
                // Immagine unset while the entry is still added.
                if (File.Exists(filenameimmagine))
                {
                    allacciamento.Immagine = Path.GetFileName(filenameimmagine);
                }

                if (File.Exists(filenameblocco))
                {
                    allacciamento.Blocco = Path.GetFileName(filenameblocco);
                }

                Result.Add(allacciamento);
            }

            Result = Result.OrderBy(q => q.Lingua.Descrizione).ToList();

            return Result;
        }

        #endregion

        #region description

        /// <summary>
        /// Returns the localized descriptions of a property, a localized value or a connection type
        /// as one common shape. Null means an unsaved object (Guid.Empty) or an unhandled Type,
        /// while an empty list means a handled type with no records.
        /// </summary>
        public List<DescriptionWithRifOggettoId> GetDescriptions(Guid Id, TipoDescrizione Type)
        {
            //N.B. se l'id della proprietà è empty non è stato ancora salvata quindi non ha descrizioni
            if (Id == Guid.Empty) { return null; }

            List<DescriptionWithRifOggettoId> Result = new List<DescriptionWithRifOggettoId>();

            if (Type == TipoDescrizione.Proprieta)
            {
                ProprietaDescrizioneController oController = new ProprietaDescrizioneController();
                List<Models.ProprietaDescrizione> records = oController.GetByProprietaWithLingua(Id);

                if (records != null)
                {
                    // Ordered by language description so the grid lists languages in a stable
                    // order.
                    records = records.OrderBy(q => q.Lingua.Descrizione).ToList();

                    foreach (Models.ProprietaDescrizione model in records)
                    {
                        // Both Id and RifOggettoId are set from the description record's own Id.
                        Result.Add(new DescriptionWithRifOggettoId
                        {
                            Id = model.Id,
                            Lingua = model.Lingua,
                            Descrizione = model.Descrizione,
                            RifOggettoId = model.Id,
                            Type = Type
                        });
                    }
                }

                return Result;
            }
            else if (Type == TipoDescrizione.ValoreLocalizzato)
            {
                ValoreLocalizzatoDescrizioneController oController = new ValoreLocalizzatoDescrizioneController();
                List<Models.ValoreLocalizzatoDescrizione> records = oController.GetDescrizioniByValoreId(Id);

                if (records != null)
                {
                    records = records.OrderBy(q => q.Lingua.Descrizione).ToList();

                    foreach (Models.ValoreLocalizzatoDescrizione model in records)
                    {
                        Result.Add(new DescriptionWithRifOggettoId
                        {
                            Id = model.Id,
                            Lingua = model.Lingua,
                            Descrizione = model.Descrizione,
                            RifOggettoId = model.Id,
                            Type = Type
                        });
                    }
                }

                return Result;
            }
            else if (Type == TipoDescrizione.TipoAllacciamento)
            {
                TipoAllacciamentoDescrizioneController oController = new TipoAllacciamentoDescrizioneController();
                // Unlike the other two branches this one is not sorted, and the language comes
                // from RifLanguage instead of Lingua.
                List<Models.TipoAllacciamentoDescrizione> records = oController.GetByTipoAllacciamento(Id);

                if (records != null)
                {
                    foreach (Models.TipoAllacciamentoDescrizione model in records)
                    {
                        Result.Add(new DescriptionWithRifOggettoId
                        {
                            Id = model.Id,
                            Lingua = model.RifLanguage,
                            Descrizione = model.Descrizione,
                            RifOggettoId = model.Id,
                            Type = Type
                        });
                    }
                }

                return Result;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Returns the languages ordered by Descrizione, or an empty list when the query is null or
        /// has no rows, so callers never get null.
        /// </summary>
        public List<Models.Lingua> GetLingue()
        {
            IQueryable<Models.Lingua> records = new LinguaController().GetRecords(); //Lingue  
            if (records != null)
            {
                if (records.Count() > 0)
                {
                    return records.OrderBy(k => k.Descrizione).ToList();
                }
            }

            return new List<Models.Lingua>();
        }

        #region Riempimento della DropDownList "DisplayAdd"

        /// <summary>
        /// Builds the three fixed display choices with localized labels; the values 0, 1 and 2
        /// stand for code, model and both.
        /// </summary>
        public List<CampoAggiunte> GetCampiAggiunte()
        {
            return new List<CampoAggiunte>
            {
                new CampoAggiunte { Text = Resources.velsaVexResource.Code, Value = 0 },
                new CampoAggiunte { Text = Resources.velsaVexResource.Model, Value = 1 },
                new CampoAggiunte { Text = Resources.velsaVexResource.Both,  Value = 2 }
            };
        }

        #endregion

        /// <summary>
        /// Lists the filtered permission catalogue, each wrapped with a Grant flag for the given
        /// role. With Guid.Empty no role is looked up and Grant is left unassigned on every item.
        /// Null is returned when the catalogue is null or empty.
        /// </summary>
        public List<PermessoWithGrantRevoke> GetFormattedPermissions(Guid RuoloId)
        {
            PermessoController oController = new PermessoController();
            // The true argument selects the set of permissions handled for roles;
            // GetFormattedPermissionsUser asks for false.
            List<Models.Permesso> permissions = oController.GetFilteredPermessi(true);

            if (permissions != null)
            {
                if (permissions.Count > 0)
                {
                    if (RuoloId != Guid.Empty)
                    {
                        //crea un'array con i controlli
                        List<PermessoWithGrantRevoke> GetFormettedPermessi = new List<PermessoWithGrantRevoke>();
                        var ruoli = new PermessoRuoloController().ListPermessiByRuolo(RuoloId);

                        // A role with no links is handled as an empty list, so every permission is
                        // still returned, just without a grant.
                        if (ruoli == null)
                        {
                            ruoli = new List<Models.PermessoRuolo>();
                        }

                        foreach (Models.Permesso permesso in permissions)
                        {
                            PermessoWithGrantRevoke formattedPermission = new PermessoWithGrantRevoke
                            { Permesso = ConvertToPermessoSerializable(permesso) };

                            // Grant is set when any link of the role points to this permission.
                            // For permissions A, B and C and a role linked only to B, only B's
                            // Grant is set to true. Each permission scans the whole link list.
                            if (ruoli.Where(k => k.PermessoId == permesso.Id).Any())
                            {
                                formattedPermission.Grant = true;
                            }

                            GetFormettedPermessi.Add(formattedPermission);
                        }

                        return GetFormettedPermessi;
                    }
                    else
                    {
                        List<PermessoWithGrantRevoke> GetFormettedPermessi = new List<PermessoWithGrantRevoke>();

                        foreach (Models.Permesso permesso in permissions)
                        {
                            GetFormettedPermessi.Add(new PermessoWithGrantRevoke
                            { Permesso = ConvertToPermessoSerializable(permesso) });
                        }

                        return GetFormettedPermessi;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same merge as GetFormattedPermissions, but grants come from the user's own permission
        /// links and the catalogue is fetched with the false filter.
        /// </summary>
        public List<PermessoWithGrantRevoke> GetFormattedPermissionsUser(Guid SelectedUserId)
        {
            PermessoController oController = new PermessoController();
            List<Models.Permesso> permissions = oController.GetFilteredPermessi(false);

            if (permissions != null)
            {
                if (permissions.Count > 0)
                {
                    if (SelectedUserId != Guid.Empty)
                    {
                        //crea un'array con i controlli
                        List<PermessoWithGrantRevoke> GetFormettedPermessi = new List<PermessoWithGrantRevoke>();
                        // Null from the controller becomes an empty list below, so the loop still
                        // runs and returns every permission ungranted.
                        var utenti = new PermessoUtenteController().GetUserPermessi(SelectedUserId);

                        if (utenti == null)
                        {
                            utenti = new List<Models.PermessoUtente>();
                        }

                        foreach (Models.Permesso permesso in permissions)
                        {
                            PermessoWithGrantRevoke formattedPermission = new PermessoWithGrantRevoke
                            { Permesso = ConvertToPermessoSerializable(permesso) };

                            // Grant is set when any of the user's links carries this permission's
                            // Id; duplicate links give the same result as a single one.
                            if (utenti.Where(k => k.PermessoId == permesso.Id).Any())
                            {
                                formattedPermission.Grant = true;
                            }

                            GetFormettedPermessi.Add(formattedPermission);
                        }

                        return GetFormettedPermessi;
                    }
                    else
                    {
                        List<PermessoWithGrantRevoke> GetFormettedPermessi = new List<PermessoWithGrantRevoke>();

                        foreach (Models.Permesso permesso in permissions)
                        {
                            GetFormettedPermessi.Add(new PermessoWithGrantRevoke
                            { Permesso = ConvertToPermessoSerializable(permesso) });
                        }

                        return GetFormettedPermessi;
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
