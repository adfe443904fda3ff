/*
 * Turns a configurator export into offer rows under one offer header, saving each row as soon as
 * it is built. When a thread id is given, it also reports progress and cancellation to the thread
 * manager. The main method reads the offer's price lists, the tenant currencies and the workgroup
 * brands once. It then walks the generic, dishwashing, XP modular, Therma and self-service lines
 * in that order, resolving each valid detail either to an article row or to a placeholder row
 * flagged as missing data. Running state (the last article row, the current section and the last
 * non-accessory detail) decides where accessories are nested and how their coordinates are
 * computed, and ItemsCadPath keeps CAD file paths inside the items folder before the media
 * controller is asked about them. The method finishes by synchronising the offer and returns the
 * configuration root rows it created, or null on empty input or on an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.Hosting;
using System.Threading;
using System.Linq.Expressions;
using velsaVex.Models;
using System.IO;
using System.Data.Entity.SqlServer;
using System.Data.Entity;
using velsaVex.DataExchange;
using System.Net.Http;


namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {


      /// <summary>
      /// Builds the full path of fileCad inside brandFolder under the application's items folder
      /// and returns it, or null when the normalised result lies outside that folder. GetFullPath
      /// collapses ".." segments before the prefix test, so brandFolder "B" with fileCad
      /// "..\..\x.dwg" resolves above the items folder and yields null. The prefix comparison
      /// ignores case.
      /// </summary>
      private static string ItemsCadPath(string brandFolder, string fileCad)
      {
        // MapPath turns the virtual "~/items/" into a physical folder, and GetFullPath normalises
        // it so that it compares consistently with the combined path built below.
        string baseFolder = Path.GetFullPath(HostingEnvironment.MapPath("~/items/"));
        // A trailing separator is forced so that the prefix test cannot accept a sibling folder
        // whose name merely begins with the same letters, such as an "items2" folder next to
        // "items".
        if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
          baseFolder += Path.DirectorySeparatorChar;

        // When fileCad is itself an absolute path, Path.Combine drops the earlier parts. In that
        // case the StartsWith test below is what turns the result into null.
        string fullPath = Path.GetFullPath(Path.Combine(baseFolder, brandFolder, fileCad));
        return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
      }

      /// <summary>
      /// Creates offer rows for every valid detail in conf under the offer OffertaTestataId, and
      /// returns the configuration root rows made for dishwashing, XP modular, Therma and
      /// self-service lines. Generic-line rows are created but not returned. SezioneId is the
      /// parent of generic rows and the anchor of the first root, which is positioned with
      /// beforeAfterChild; each later root is anchored on the previous root with mode 1. The method
      /// returns null when conf has no lines or when an exception is caught, and it does not undo
      /// rows already committed by earlier SaveChanges calls.
      /// </summary>
      internal List<OffertaRiga> CreazioneRigheDaCodiciArticoloInternalNew(Guid? ThreadId, string tenantName, ConfiguratorsIO conf, Guid OffertaTestataId, Guid UserId, string FileDwg, Guid? SezioneId = null, int beforeAfterChild = 0)
      {
        // Each exit (the empty-input return, the normal end and both catch blocks) calls
        // UpdateTask when a thread id is present, so the thread manager is told the task has
        // ended.
        try
        {
          // Holds the id of the most recent created row whose IsArticolo is true, and accessories
          // are nested under that row. It is shared by all lines and all five sections and is
          // never cleared between them. As a result, an accessory at the start of a line attaches
          // to the last article of an earlier line, if there is one.
          Guid? LastArticoloRowId = null;

          // This first cancellation check runs before any database work, passing 0.5 as the
          // amount; the later checks pass percentageAddColum in the same argument.
          if (ThreadId.HasValue)
            ThreadManagerController.CheckThreadCancelled(ThreadId, 0.5);

          // Guid.Empty is folded into null so that "no section" has a single form. The parent
          // tests further down still check for both values.
          if (SezioneId == Guid.Empty)
            SezioneId = null;

          // Counts lines, not details, across the five collections. A null conf or a null
          // collection counts as zero, so a null conf leads to the return below before conf is
          // dereferenced at the section tests.
          int nRows =
              (conf?.GenericLines?.Count ?? 0) +
              (conf?.DishWashingLines?.Count ?? 0) +
              (conf?.XpModularLines?.Count ?? 0) +
              (conf?.ThermaLines?.Count ?? 0) +
              (conf?.SelfServiceLines?.Count ?? 0);
                    

          // With no lines to import, the task is closed with no messages and the caller receives
          // null rather than an empty list.
          if (nRows == 0)
          {
            if (ThreadId.HasValue)
              ThreadManagerController.UpdateTask(ThreadId, null);
            return null;
          }

          // Both brand navigations are included so that the brand fallback can read
          // Listino.RifIdBrand and ListinoCosto.RifIdBrand from memory. Ordering by Sort makes
          // FirstOrDefault pick the lowest-Sort price list when several share a brand name.
          List<ListinoOfferta> listiniOfferta = db.ListiniOfferte.Include(x => x.Listino.RifIdBrand).Include(x => x.ListinoCosto.RifIdBrand).Where(x => x.Offerta != null && x.Offerta.Id == OffertaTestataId).OrderBy(x => x.Sort).ToList();
          // The tenant is matched by its description, ignoring case. Its currencies, loaded on the
          // next line, are passed to every BuildOfferRow call in the method.
          Tenant CurrentTenant = db.Tenants.FirstOrDefault(x => x.Descrizione.Equals(tenantName, StringComparison.OrdinalIgnoreCase));
          List<TenantValuta> tenantValute = db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == CurrentTenant.Id).ToList();

          // The header is read without change tracking, and here it is only used to reach its
          // workgroup.
          OffertaTestata offertaTestata = db.OfferteTestata.Include(x => x.Workgroup).AsNoTracking().FirstOrDefault(x => x.Id == OffertaTestataId);
          var workgroupID = offertaTestata.Workgroup;

          WorkgroupTenantListinoController listinoWorkgroupController = new WorkgroupTenantListinoController(db.CurrentTenant?.Descrizione);

          // Distinct brand ids allowed for the offer's workgroup. A brand found by name but
          // missing from this list is set to null before the article search, so the search then
          // runs without a brand.
          List<Guid> allBrandsAssociated2Workgroup = listinoWorkgroupController.GetBrandAssociatedBy_WKGId(workgroupID.Id)
                                                                             .Select(o => o.IdBrand)
                                                                             .Distinct()
                                                                             .ToList();

          // Progress amount reported after every detail, valid or not, equal to 99 divided by the
          // number of lines. For example, with 4 lines each detail reports 24.75.
          double percentageAddColum = (double)99 / nRows;

          // The row that the next created row is positioned against. It starts as the caller's
          // section and is reassigned for every detail. Whatever value it holds when the first
          // root row is built becomes that root's anchor.
          Guid? referenceRowForNewRow = SezioneId;
          LastArticoloRowId = null;


          // Receives only the configuration root rows built for non-generic lines. This list is
          // the return value, and its last element anchors the next root.
          var allOffertaRighe = new List<OffertaRiga>();
          var elaborationMessages = new List<string>();

          // Generic lines get no root row of their own. Their rows hang directly under the
          // caller's SezioneId, or sit at top level with ChildState 0 when there is none, and they
          // are never added to allOffertaRighe.
          if (conf.GenericLines != null)
          {
            foreach (var riga in conf.GenericLines)
            {
              // The last non-accessory detail seen in the current line. It is the origin for
              // accessories when the line places them relatively, and it is reset to null for each
              // line.
              Detail rigaCad = null;

              foreach (var rigainterna in riga.Details)
              {
                // Null and invalid details create nothing, but the cancellation check at the end
                // of the loop body still runs for them.
                if (rigainterna != null && rigainterna.IsValid == true)
                {
                  OffertaRiga newRigaOfferta = null;

                  // Known brands use their enum description, and NotInList falls back to the
                  // free-text name from the export. This string is matched against BrandName with
                  // ==, which is an exact, case-sensitive comparison.
                  string brandsDescription = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;
                  ListinoOfferta listinoOfferta = null;

                  if (listiniOfferta != null)
                  {
                    listinoOfferta = listiniOfferta.Where(x => (x.BrandName == brandsDescription)).FirstOrDefault();
                  }

                  int ChildState = 0;

                  // An accessory nests under the last article row. When no article row exists yet,
                  // the detail's own Type is changed to Item and it goes into the section. Because
                  // the detail itself is changed, the placement code below no longer sees it as an
                  // accessory and uses its own coordinates.
                  if (rigainterna.Type.IsAccessory())
                  {
                    if (LastArticoloRowId != null)
                    {
                      referenceRowForNewRow = LastArticoloRowId;
                    }
                    else
                    {
                      rigainterna.Type = RowType.Item;
                      referenceRowForNewRow = SezioneId;
                      //se l'accessorio non ha una sezione associativa, lo sposto negli articoli standard
                    }
                  }
                  else
                  {
                    // A non-accessory detail becomes the placement origin for the accessories
                    // after it. Its parent goes back to the section, which ends any nesting under
                    // an earlier article.
                    rigaCad = rigainterna;
                    referenceRowForNewRow = SezioneId;
                  }

                  // ChildState is passed as 2 when there is a parent row and left at 0 when the
                  // row goes to top level.
                  if (referenceRowForNewRow != null && referenceRowForNewRow != Guid.Empty)
                  {
                    ChildState = 2;
                  }

                  // This is evaluated even when listinoOfferta is null, but its result is only
                  // read when a price list was found.
                  bool isArticoloOfferta = HasListinoArticolo(rigainterna.Code, listinoOfferta, db);
                    
                  // Resolution order: first the article in the offer's price list for this brand.
                  // Failing that, the article by code within the price list's brand. Without a
                  // price list, the article by code within the brand found by name and allowed by
                  // the workgroup. Otherwise a placeholder row carrying only code, quantity and
                  // supplier, flagged Missingdata.
                  if (listinoOfferta != null)
                  {
                    //quando trovo il brand e il listino, la riga viene inserita
                    if (isArticoloOfferta)
                    {
                      // This BuildOfferRow overload receives the price list id and the article
                      // code directly, together with type, quantity, parent reference and
                      // ChildState.
                      newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, UserId, listinoOfferta.Id, rigainterna.Code, FileDwg, referenceRowForNewRow, ChildState, rigainterna.Quantity, UserId, rigainterna.Type);
                    }
                    else
                    {
                      // The brand is taken from the sales list and, only when that has none, from
                      // the cost list. If both are missing, FindArticoloId is called with a null
                      // brand.
                      Brand brands = null;

                      if (listinoOfferta.Listino != null)
                      {
                        if (listinoOfferta.Listino.RifIdBrand != null)
                        {
                          brands = listinoOfferta.Listino.RifIdBrand;
                        }
                      }


                      if (brands == null)
                      {
                        if (listinoOfferta.ListinoCosto != null)
                        {
                          if (listinoOfferta.ListinoCosto.RifIdBrand != null)
                          {
                            brands = listinoOfferta.ListinoCosto.RifIdBrand;
                          }
                        }
                      }

                      // FindArticoloId reports "not found" as Guid.Empty, which selects the
                      // placeholder branch.
                      var artId = FindArticoloId(rigainterna.Code, brands, db);

                      if (artId != Guid.Empty)
                      {
                        var rows = new List<OffertaRiga>();

                        // A one-element prototype list carries the type, the article id and the
                        // quantity into the BuildOfferRow overload that builds from existing rows.
                        // The article is referenced by id only.
                        rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                        newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                      }

                      else
                      {
                        // Placeholder row used when no article matches. Code and quantity are
                        // copied from the detail, and Missingdata marks the row as incomplete.
                        newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                        newRigaOfferta.Codice = rigainterna.Code;
                        newRigaOfferta.Quantita = rigainterna.Quantity;


                        // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                        var brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                        if (!String.IsNullOrEmpty(brandFromTxt))
                        {
                          // The supplier is matched on an exact Ragionesociale. With no match,
                          // both RifFornitore and RifFornitore_Id end up null.
                          newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt));
                          newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                        }

                        newRigaOfferta.Missingdata = true;
                        // Saved here, before the location is set further down, so a placeholder
                        // row goes through two saves in one pass.
                        db.SaveChanges();
                      }
                    }
                  }
                  else
                  {
                    // With no price list for this brand, the brand is looked up by description
                    // ignoring case, and it is kept only if it belongs to the offer's workgroup.
                    // For example, a brand that exists but is outside the workgroup leads to a
                    // search with a null brand.
                    Brand brand = null;

                    string brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                    brand = db.Brands.Where(x => x.Descrizione.Equals(brandFromTxt, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    
                    if (brand != null)
                    {
                      if (!allBrandsAssociated2Workgroup.Contains(brand.Id))
                        brand = null;
                    }

                    var artId = FindArticoloId(rigainterna.Code, brand, db);

                    if (artId != Guid.Empty)
                    {
                      var rows = new List<OffertaRiga>();

                      rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                      newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                    }

                    else
                    {
                      newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                      newRigaOfferta.Codice = rigainterna.Code;
                      newRigaOfferta.Quantita = rigainterna.Quantity;

                      // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                      var brandFromTxt2 = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                      if (!String.IsNullOrEmpty(brandFromTxt2))
                      {
                        newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt2));
                        newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                      }

                      newRigaOfferta.Missingdata = true;
                      db.SaveChanges();
                    }
                  }

                  // Every created row, whether priced or a placeholder, receives a location and,
                  // when mirrored, possibly a different drawing.
                  if (newRigaOfferta != null)
                  {
                    // Only rows whose IsArticolo is true move the anchor that later accessories
                    // nest under.
                    if (newRigaOfferta.IsArticolo)
                    {
                      //salvo la sezione nella quale effettaura gli inserimenti dei prossimi accessori
                      LastArticoloRowId = newRigaOfferta.Id;
                    }

                    var locationsC = new List<Location>();

                    // With relative placement, an accessory's coordinates and Z rotation are
                    // offsets from the line's last non-accessory detail. For example, origin X
                    // 1000 plus accessory X 50 gives X 1050, and rotation 90 plus 90 gives 180. An
                    // accessory that comes before any non-accessory in the line keeps its own
                    // coordinates.
                    if (riga.PlaceAccessoriesRelative)
                    {
                      if (rigainterna.Type.IsAccessory() && rigaCad != null)
                      {
                        // Mirrored details get Stato Specchiato, and unmirrored ones leave Stato
                        // null.
                        locationsC.Add(new Location() { Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigaCad.X + rigainterna.X, Y = rigaCad.Y + rigainterna.Y, Z = rigaCad.Z + rigainterna.Z, Rotation = rigaCad.RotationZ + rigainterna.RotationZ });
                      }
                      else
                      {
                        locationsC.Add(new Location() { Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ });
                      }
                    }
                    else
                    {
                      locationsC.Add(new Location() { Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ });
                    }
                    
                    // Each row from this section gets a single location, built from its own
                    // detail.
                    newRigaOfferta.SetLocations(locationsC);

                    // For a mirrored article, the first block of that article whose drawing is
                    // non-empty and differs from the row's current Filedwg (ignoring case)
                    // replaces the drawing. With no such block, the drawing stays as it is.
                    if (rigainterna.Mirror)
                    {
                      if (newRigaOfferta.RifArticolo != null)
                      {
                        var articoloBlocco = db.ArticoliBlocchi.Where(x => x.Articolo.Id == newRigaOfferta.RifArticolo.Id && !string.IsNullOrEmpty(x.Filedwg) && !x.Filedwg.Equals(newRigaOfferta.Filedwg, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                        if (articoloBlocco != null)
                        {
                          newRigaOfferta.Filedwg = articoloBlocco.Filedwg;
                        }
                      }
                    }
                    // Saves the location and any drawing change for this row.
                    db.SaveChanges();
                  }
                }

                if (ThreadId.HasValue)
                {
                  // Called after every detail, valid or not. This call is where a cancellation
                  // request can stop the loop.
                  ThreadManagerController.CheckThreadCancelled(ThreadId, percentageAddColum);
                }
              }
            }
          }

          #region Lavastoviglie

          // Each dishwashing line gets its own configuration root with quantity 1. The first root
          // of the whole call is anchored on referenceRowForNewRow using the caller's
          // beforeAfterChild. Every later root, in any section, is anchored on the previous root
          // with mode 1, which keeps roots in creation order.
          if (conf.DishWashingLines != null)
          {
            foreach (var riga in conf.DishWashingLines)
            {
              OffertaRiga newRighaOffertaRootConfigurazione;
              if (allOffertaRighe.Count == 0)
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, referenceRowForNewRow, beforeAfterChild, FileDwg, false);
              }
              else
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, allOffertaRighe.Last().Id, 1, FileDwg, false);
              }

              newRighaOffertaRootConfigurazione.Quantita = 1;
              // SezioneId now names this root, so the line's non-accessory rows, and any
              // accessories turned into items, become its children.
              SezioneId = newRighaOffertaRootConfigurazione.Id;

              // The root is saved before its details are processed, so it already exists when
              // child rows reference it.
              db.SaveChanges();

              allOffertaRighe.Add(newRighaOffertaRootConfigurazione);

              Detail rigaCad = null;

              // Details follow the same resolution and placement rules as generic lines. There is
              // no OfferVisibility gate here, so every valid detail goes through row creation.
              foreach (var rigainterna in riga.Details)
              {
                if (rigainterna != null && rigainterna.IsValid == true)
                {
                  OffertaRiga newRigaOfferta = null;

                  string brandsDescription = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;
                  ListinoOfferta listinoOfferta = null;

                  if (listiniOfferta != null)
                  {
                    listinoOfferta = listiniOfferta.Where(x => (x.BrandName == brandsDescription)).FirstOrDefault();
                  }

                  int ChildState = 0;

                  // LastArticoloRowId may still name an article from a previous line or from the
                  // generic section. In that case an accessory that opens this line nests there
                  // instead of under this line's root.
                  if (rigainterna.Type.IsAccessory())
                  {
                    if (LastArticoloRowId != null)
                    {
                      referenceRowForNewRow = LastArticoloRowId;
                    }
                    else
                    {
                      // Here the accessory becomes an item only when no article row has been
                      // created anywhere earlier in the call.
                      rigainterna.Type = RowType.Item;
                      referenceRowForNewRow = SezioneId;
                      //se l'accessorio non ha una sezione associativa, lo sposto negli articoli standard
                    }
                  }
                  else
                  {
                    rigaCad = rigainterna;
                    referenceRowForNewRow = SezioneId;
                  }

                  if (referenceRowForNewRow != null && referenceRowForNewRow != Guid.Empty)
                  {
                    ChildState = 2;
                  }

                  bool isArticoloOfferta = HasListinoArticolo(rigainterna.Code, listinoOfferta, db);

                  if (listinoOfferta != null)
                  {
                    //quando trovo il brand e il listino, la riga viene inserita
                    if (isArticoloOfferta)
                    {
                      newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, UserId, listinoOfferta.Id, rigainterna.Code, FileDwg, referenceRowForNewRow, ChildState, rigainterna.Quantity, UserId, rigainterna.Type);
                    }
                    else
                    {
                      Brand brands = null;

                      if (listinoOfferta.Listino != null)
                      {
                        if (listinoOfferta.Listino.RifIdBrand != null)
                        {
                          brands = listinoOfferta.Listino.RifIdBrand;
                        }
                      }

                      if (brands == null)
                      {
                        if (listinoOfferta.ListinoCosto != null)
                        {
                          if (listinoOfferta.ListinoCosto.RifIdBrand != null)
                          {
                            brands = listinoOfferta.ListinoCosto.RifIdBrand;
                          }
                        }
                      }

                      // Same brand fallback as in the generic section: the sales list brand first,
                      // then the cost list brand.
                      var artId = FindArticoloId(rigainterna.Code, brands, db);

                      if (artId != Guid.Empty)
                      {
                        var rows = new List<OffertaRiga>();

                        rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                        newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                      }

                      else
                      {
                        newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                        newRigaOfferta.Codice = rigainterna.Code;
                        newRigaOfferta.Quantita = rigainterna.Quantity;


                        // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                        var brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                        if (!String.IsNullOrEmpty(brandFromTxt))
                        {
                          newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt));
                          newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                        }

                        // The placeholder is flagged and saved before its location is set, as in
                        // the generic section.
                        newRigaOfferta.Missingdata = true;
                        db.SaveChanges();
                      }
                    }

                  }
                  else
                  {
                    Brand brand = null;

                    string brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                    brand = db.Brands.Where(x => x.Descrizione.Equals(brandFromTxt, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (brand != null)
                    {
                      if (!allBrandsAssociated2Workgroup.Contains(brand.Id))
                        brand = null;
                    }

                    var artId = FindArticoloId(rigainterna.Code, brand, db);

                    if (artId != Guid.Empty)
                    {
                      var rows = new List<OffertaRiga>();

                      rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                      newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                    }

                    else
                    {
                      newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                      newRigaOfferta.Codice = rigainterna.Code;
                      newRigaOfferta.Quantita = rigainterna.Quantity;


                      // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                      var brandFromTxt2 = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                      if (!String.IsNullOrEmpty(brandFromTxt2))
                      {
                        newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt2));
                        newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                      }

                      newRigaOfferta.Missingdata = true;
                      db.SaveChanges();
                    }
                  }

                  if (newRigaOfferta != null)
                  {
                    if (newRigaOfferta.IsArticolo)
                    {
                      //salvo la sezione nella quale effettaura gli inserimenti dei prossimi accessori
                      LastArticoloRowId = newRigaOfferta.Id;
                    }

                    var locationsC = new List<Location>();

                    // Relative placement uses rigaCad from this line only, because rigaCad was
                    // reset when the line started.
                    if (riga.PlaceAccessoriesRelative)
                    {
                      if (rigainterna.Type.IsAccessory() && rigaCad != null)
                      {
                        locationsC.Add(new Location() { Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigaCad.X + rigainterna.X, Y = rigaCad.Y + rigainterna.Y, Z = rigaCad.Z + rigainterna.Z, Rotation = rigaCad.RotationZ + rigainterna.RotationZ });
                      }
                      else
                      {
                        locationsC.Add(new Location() { Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ });
                      }
                    }
                    else
                    {
                      locationsC.Add(new Location() { Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ });
                    }

                    newRigaOfferta.SetLocations(locationsC);

                    if (rigainterna.Mirror)
                    {
                      if (newRigaOfferta.RifArticolo != null)
                      {
                        // The drawing swap for mirrored articles works as in the generic section.
                        var articoloBlocco = db.ArticoliBlocchi.Where(x => x.Articolo.Id == newRigaOfferta.RifArticolo.Id && !string.IsNullOrEmpty(x.Filedwg) && !x.Filedwg.Equals(newRigaOfferta.Filedwg, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                        if (articoloBlocco != null)
                        {
                          newRigaOfferta.Filedwg = articoloBlocco.Filedwg;
                        }
                      }
                    }
                    // Commits the row's location and drawing before the next detail.
                    db.SaveChanges();
                  }
                }

                if (ThreadId.HasValue)
                {
                  ThreadManagerController.CheckThreadCancelled(ThreadId, percentageAddColum);
                }
              }
            }
          }

          #endregion


          #region XP MODULAR

          // XP modular lines add two things to the dishwashing flow. An OfferVisibility gate
          // decides whether a detail becomes an offer row, and CAD file handling fills FileCAD,
          // the hidden state and the configurator type on each location.
          if (conf.XpModularLines != null)
          {
            foreach (var riga in conf.XpModularLines)
            {
              OffertaRiga newRighaOffertaRootConfigurazione;
              // If earlier sections already produced roots, the first XP modular root follows the
              // last of them instead of the caller's anchor.
              if (allOffertaRighe.Count == 0)
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, referenceRowForNewRow, beforeAfterChild, FileDwg, false);
              }
              else
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, allOffertaRighe.Last().Id, 1, FileDwg, false);
              }

              newRighaOffertaRootConfigurazione.Quantita = 1;
              SezioneId = newRighaOffertaRootConfigurazione.Id;

              db.SaveChanges();

              allOffertaRighe.Add(newRighaOffertaRootConfigurazione);

              Detail rigaCad = null;

              foreach (var rigainterna in riga.Details)
              {
                if (rigainterna != null && rigainterna.IsValid == true)
                {
                  OffertaRiga newRigaOfferta = null;

                  string brandsDescription = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;
                  ListinoOfferta listinoOfferta = null;

                  if (listiniOfferta != null)
                  {
                    listinoOfferta = listiniOfferta.Where(x => (x.BrandName == brandsDescription)).FirstOrDefault();
                  }

                  int ChildState = 0;

                  if (rigainterna.Type.IsAccessory())
                  {
                    if (LastArticoloRowId != null)
                    {
                      referenceRowForNewRow = LastArticoloRowId;
                    }
                    else
                    {
                      rigainterna.Type = RowType.Item;
                      referenceRowForNewRow = SezioneId;
                      //se l'accessorio non ha una sezione associativa, lo sposto negli articoli standard
                    }
                  }
                  else
                  {
                    rigaCad = rigainterna;
                    referenceRowForNewRow = SezioneId;
                  }

                  if (referenceRowForNewRow != null && referenceRowForNewRow != Guid.Empty)
                  {
                    ChildState = 2;
                  }

                  // Reset so that a detail hidden from the offer reaches the branch after the
                  // visibility gate with no row.
                  newRigaOfferta = null;

                  // Only offer-visible details are resolved into rows. The rest can at most leave
                  // a hidden location on the last article row.
                  if (rigainterna.OfferVisibility)
                  {
                    bool isArticoloOfferta = HasListinoArticolo(rigainterna.Code, listinoOfferta, db);

                    if (listinoOfferta != null)
                    {
                      //quando trovo il brand e il listino, la riga viene inserita
                      if (isArticoloOfferta)
                      {
                        newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, UserId, listinoOfferta.Id, rigainterna.Code, FileDwg, referenceRowForNewRow, ChildState, rigainterna.Quantity, UserId, rigainterna.Type);
                      }
                      else
                      {
                        Brand brands = null;

                        if (listinoOfferta.Listino != null)
                        {
                          if (listinoOfferta.Listino.RifIdBrand != null)
                          {
                            brands = listinoOfferta.Listino.RifIdBrand;
                          }
                        }

                        if (brands == null)
                        {
                          if (listinoOfferta.ListinoCosto != null)
                          {
                            if (listinoOfferta.ListinoCosto.RifIdBrand != null)
                            {
                              brands = listinoOfferta.ListinoCosto.RifIdBrand;
                            }
                          }
                        }

                        var artId = FindArticoloId(rigainterna.Code, brands, db);


                        if (artId != Guid.Empty)
                        {
                          var rows = new List<OffertaRiga>();

                          rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                          newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                        }
                        else
                        {
                          newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                          newRigaOfferta.Codice = rigainterna.Code;
                          newRigaOfferta.Quantita = rigainterna.Quantity;


                          // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                          var brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                          if (!String.IsNullOrEmpty(brandFromTxt))
                          {
                            newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt));
                            newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                          }

                          newRigaOfferta.Missingdata = true;
                          db.SaveChanges();
                        }
                      }
                    }
                    else
                    {
                      Brand brand = null;

                      string brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                      brand = db.Brands.Where(x => x.Descrizione.Equals(brandFromTxt, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                      if (brand != null)
                      {
                        if (!allBrandsAssociated2Workgroup.Contains(brand.Id))
                          brand = null;
                      }


                      var artId = FindArticoloId(rigainterna.Code, brand, db);

                      if (artId != Guid.Empty)
                      {
                        var rows = new List<OffertaRiga>();

                        rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                        newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                      }
                      else
                      {
                        newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                        newRigaOfferta.Codice = rigainterna.Code;
                        newRigaOfferta.Quantita = rigainterna.Quantity;


                        // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                        var brandFromTxt2 = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                        if (!String.IsNullOrEmpty(brandFromTxt2))
                        {
                          newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt2));
                          newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                        }

                        newRigaOfferta.Missingdata = true;
                        db.SaveChanges();
                      }
                    }
                  }
                  // A created row gets CAD handling on top of the location and mirror steps of the
                  // earlier sections.
                  if (newRigaOfferta != null)
                  {
                    if (newRigaOfferta.IsArticolo)
                    {
                      //salvo la sezione nella quale effettaura gli inserimenti dei prossimi accessori
                      LastArticoloRowId = newRigaOfferta.Id;
                    }

                    // FileCAD is set only when the CAD path resolves inside the items folder and
                    // the media controller call returns true. The stored value is the relative
                    // "brand/file" form: for example, brand description B with file a.dwg gives
                    // "B/a.dwg", not the full disk path.
                    bool fileExist = false;

                    if (!string.IsNullOrEmpty(rigainterna.FileCad))
                    {
                      FileInformations fileInformations = new FileInformations();
                      fileInformations.FileCategory = velsaVex.Enums.FileCategory.Local;
                      // The folder is always the enum description of the brand, and a null path
                      // skips the media controller call entirely.
                      fileInformations.FileName = ItemsCadPath(rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad);

                      if (fileInformations.FileName != null)
                      {
                        MediaController mediaController = new MediaController();
                        // Called with the current tenant's description. Its boolean result alone
                        // decides whether the location refers to the CAD file.
                        fileExist = mediaController.ManageDownloadCadsFromBlobStorageToLocalDisk(fileInformations, db.CurrentTenant.Descrizione);
                      }
                    }

                    var locationsC = new List<Location>();

                    if (riga.PlaceAccessoriesRelative)
                    {
                      if (rigainterna.Type.IsAccessory() && rigaCad != null)
                      {
                        // Stato is Nascosto when CADVisibility is false; otherwise it is
                        // Specchiato for mirrored details and null for the rest. The mirror flag
                        // therefore has no effect on Stato for details hidden from CAD.
                        locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, Stato = rigainterna.CADVisibility ? (rigainterna.Mirror ? Stato.Specchiato : null) : Stato.Nascosto, X = rigaCad.X + rigainterna.X, Y = rigaCad.Y + rigainterna.Y, Z = rigaCad.Z + rigainterna.Z, Rotation = rigaCad.RotationZ + rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.XpModular });
                      }
                      else
                      {
                        locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, Stato = rigainterna.CADVisibility ? (rigainterna.Mirror ? Stato.Specchiato : null) : Stato.Nascosto, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.XpModular });
                      }
                    }
                    else
                    {
                      locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, Stato = rigainterna.CADVisibility ? (rigainterna.Mirror ? Stato.Specchiato : null) : Stato.Nascosto, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.XpModular });
                    }

                    newRigaOfferta.SetLocations(locationsC);

                    // The mirror drawing swap also runs when CADVisibility is false, even though
                    // that location is marked Nascosto.
                    if (rigainterna.Mirror)
                    {
                      if (newRigaOfferta.RifArticolo != null)
                      {
                        var articoloBlocco = db.ArticoliBlocchi.Where(x => x.Articolo.Id == newRigaOfferta.RifArticolo.Id && !string.IsNullOrEmpty(x.Filedwg) && !x.Filedwg.Equals(newRigaOfferta.Filedwg, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                        if (articoloBlocco != null)
                        {
                          newRigaOfferta.Filedwg = articoloBlocco.Filedwg;
                        }
                      }
                    }

                    // Saves the row together with its CAD-aware location.
                    db.SaveChanges();
                  }
                  else
                  {
                    // No row was created. An accessory hidden from the offer but visible in CAD
                    // still has its location recorded, marked HiddenItem, on the row that
                    // LastArticoloRowId names.
                    if (rigainterna.Type.IsAccessory() && !rigainterna.OfferVisibility)
                    {
                      // When CADVisibility is also false, nothing at all is recorded for the
                      // accessory.
                      if (rigainterna.CADVisibility)
                      {
                        bool fileExist = false;

                        if (!string.IsNullOrEmpty(rigainterna.FileCad))
                        {
                          FileInformations fileInformations = new FileInformations();
                          fileInformations.FileCategory = velsaVex.Enums.FileCategory.Local;
                          fileInformations.FileName = ItemsCadPath(rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad);

                          if (fileInformations.FileName != null)
                          {
                            MediaController mediaController = new MediaController();
                            fileExist = mediaController.ManageDownloadCadsFromBlobStorageToLocalDisk(fileInformations, db.CurrentTenant.Descrizione);
                          }
                        }

                        var locationsC = new List<Location>();

                        // Unlike the created-row branch, this test needs only rigaCad, because
                        // only accessories reach this branch.
                        if (riga.PlaceAccessoriesRelative && rigaCad != null)
                        {
                          // CADVisibility is known to be true here, so Stato depends only on the
                          // mirror flag.
                          locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, TipoLocation = Enums.TipoLocation.HiddenItem, Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigaCad.X + rigainterna.X, Y = rigaCad.Y + rigainterna.Y, Z = rigaCad.Z + rigainterna.Z, Rotation = rigaCad.RotationZ + rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.XpModular });
                        }
                        else
                        {
                          locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, TipoLocation = Enums.TipoLocation.HiddenItem, Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.XpModular });
                        }


                        // The anchor row is reloaded from the database. If LastArticoloRowId is
                        // null or names no row, the location is not attached to anything, although
                        // SaveChanges still runs.
                        OffertaRiga rigaPerNuoviLocation = db.OfferteRighe.FirstOrDefault(x => x.Id == LastArticoloRowId);

                        if (rigaPerNuoviLocation != null)
                        {
                          // Existing locations are read, extended and written back through
                          // SetLocations, so earlier entries, including the anchor row's own, are
                          // kept.
                          var l = rigaPerNuoviLocation.Locations;
                          l.AddRange(locationsC);
                          rigaPerNuoviLocation.SetLocations(l);
                        }


                        db.SaveChanges();
                      }
                    }
                  }
                }

                if (ThreadId.HasValue)
                {
                  ThreadManagerController.CheckThreadCancelled(ThreadId, percentageAddColum);
                }
              }
            }
          }

          #endregion

          #region THERMA

          // Therma lines follow the XP modular flow step by step. The only difference in the data
          // written is ConfiguratorType Therma on every location.
          if (conf.ThermaLines != null)
          {
            foreach (var riga in conf.ThermaLines)
            {
              OffertaRiga newRighaOffertaRootConfigurazione;
              if (allOffertaRighe.Count == 0)
              {
                // The root anchoring is shared with the earlier sections, so after any previous
                // root this one is placed after it with mode 1.
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, referenceRowForNewRow, beforeAfterChild, FileDwg, false);
              }
              else
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, allOffertaRighe.Last().Id, 1, FileDwg, false);
              }

              newRighaOffertaRootConfigurazione.Quantita = 1;
              SezioneId = newRighaOffertaRootConfigurazione.Id;

              db.SaveChanges();

              allOffertaRighe.Add(newRighaOffertaRootConfigurazione);

              Detail rigaCad = null;

              foreach (var rigainterna in riga.Details)
              {
                if (rigainterna != null && rigainterna.IsValid == true)
                {
                  OffertaRiga newRigaOfferta = null;

                  string brandsDescription = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;
                  ListinoOfferta listinoOfferta = null;

                  if (listiniOfferta != null)
                  {
                    listinoOfferta = listiniOfferta.Where(x => (x.BrandName == brandsDescription)).FirstOrDefault();
                  }

                  int ChildState = 0;

                  if (rigainterna.Type.IsAccessory())
                  {
                    if (LastArticoloRowId != null)
                    {
                      referenceRowForNewRow = LastArticoloRowId;
                    }
                    else
                    {
                      rigainterna.Type = RowType.Item;
                      // The accessory-to-item conversion uses the Therma root as the section,
                      // because SezioneId was reassigned when this line's root was created.
                      referenceRowForNewRow = SezioneId;
                      //se l'accessorio non ha una sezione associativa, lo sposto negli articoli standard
                    }

                  }
                  else
                  {
                    rigaCad = rigainterna;
                    referenceRowForNewRow = SezioneId;
                  }

                  if (referenceRowForNewRow != null && referenceRowForNewRow != Guid.Empty)
                  {
                    ChildState = 2;
                  }

                  newRigaOfferta = null;

                  // The offer visibility gate is the same as in the XP modular section.
                  if (rigainterna.OfferVisibility)
                  {
                    bool isArticoloOfferta = HasListinoArticolo(rigainterna.Code, listinoOfferta, db);

                    if (listinoOfferta != null)
                    {
                      //quando trovo il brand e il listino, la riga viene inserita
                      if (isArticoloOfferta)
                      {
                        newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, UserId, listinoOfferta.Id, rigainterna.Code, FileDwg, referenceRowForNewRow, ChildState, rigainterna.Quantity, UserId, rigainterna.Type);
                      }
                      else
                      {
                        Brand brands = null;

                        if (listinoOfferta.Listino != null)
                        {
                          if (listinoOfferta.Listino.RifIdBrand != null)
                          {
                            brands = listinoOfferta.Listino.RifIdBrand;
                          }
                        }

                        if (brands == null)
                        {
                          if (listinoOfferta.ListinoCosto != null)
                          {
                            if (listinoOfferta.ListinoCosto.RifIdBrand != null)
                            {
                              brands = listinoOfferta.ListinoCosto.RifIdBrand;
                            }
                          }
                        }

                        var artId = FindArticoloId(rigainterna.Code, brands, db);

                        if (artId != Guid.Empty)
                        {
                          var rows = new List<OffertaRiga>();

                          rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                          newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                        }
                        else
                        {
                          newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                          newRigaOfferta.Codice = rigainterna.Code;
                          newRigaOfferta.Quantita = rigainterna.Quantity;

                          // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                          var brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                          if (!String.IsNullOrEmpty(brandFromTxt))
                          {
                            newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt));
                            newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                          }

                          newRigaOfferta.Missingdata = true;
                          db.SaveChanges();
                        }
                      }

                    }
                    else
                    {
                      Brand brand = null;

                      string brandFromTxt = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                      brand = db.Brands.Where(x => x.Descrizione.Equals(brandFromTxt, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                      if (brand != null)
                      {
                        if (!allBrandsAssociated2Workgroup.Contains(brand.Id))
                          brand = null;
                      }

                      var artId = FindArticoloId(rigainterna.Code, brand, db);

                      if (artId != Guid.Empty)
                      {
                        var rows = new List<OffertaRiga>();

                        rows.Add(new OffertaRiga() { Tipo = rigainterna.Type, RifArticolo = new Articolo { Id = artId }, Quantita = rigainterna.Quantity });
                        newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                      }
                      else
                      {
                        newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, rigainterna.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                        newRigaOfferta.Codice = rigainterna.Code;
                        newRigaOfferta.Quantita = rigainterna.Quantity;


                        // aggiorno eventuale fornitore presente in rigainterna.BrandNameFromTxt
                        var brandFromTxt2 = rigainterna.Brand != BrandName.NotInList ? rigainterna.Brand.ToBrandDescritpion() : rigainterna.BrandNameFromTxt;

                        if (!String.IsNullOrEmpty(brandFromTxt2))
                        {
                          newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt2));
                          newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                        }

                        newRigaOfferta.Missingdata = true;
                        db.SaveChanges();
                      }
                    }
                  }

                  if (newRigaOfferta != null)
                  {
                    if (newRigaOfferta.IsArticolo)
                    {
                      //salvo la sezione nella quale effettaura gli inserimenti dei prossimi accessori
                      LastArticoloRowId = newRigaOfferta.Id;
                    }

                    bool fileExist = false;

                    // CAD path resolution and the media controller check are the same as in the XP
                    // modular section.
                    if (!string.IsNullOrEmpty(rigainterna.FileCad))
                    {
                      FileInformations fileInformations = new FileInformations();
                      fileInformations.FileCategory = velsaVex.Enums.FileCategory.Local;
                      fileInformations.FileName = ItemsCadPath(rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad);

                      if (fileInformations.FileName != null)
                      {
                        MediaController mediaController = new MediaController();
                        fileExist = mediaController.ManageDownloadCadsFromBlobStorageToLocalDisk(fileInformations, db.CurrentTenant.Descrizione);
                      }
                    }

                    var locationsC = new List<Location>();


                    if (riga.PlaceAccessoriesRelative)
                    {
                      if (rigainterna.Type.IsAccessory() && rigaCad != null)
                      {
                        // The Therma configurator type tags every location built for this section.
                        locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, Stato = rigainterna.CADVisibility ? (rigainterna.Mirror ? Stato.Specchiato : null) : Stato.Nascosto, X = rigaCad.X + rigainterna.X, Y = rigaCad.Y + rigainterna.Y, Z = rigaCad.Z + rigainterna.Z, Rotation = rigaCad.RotationZ + rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.Therma });
                      }
                      else
                      {
                        locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, Stato = rigainterna.CADVisibility ? (rigainterna.Mirror ? Stato.Specchiato : null) : Stato.Nascosto, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.Therma });
                      }
                    }
                    else
                    {
                      locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, Stato = rigainterna.CADVisibility ? (rigainterna.Mirror ? Stato.Specchiato : null) : Stato.Nascosto, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.Therma });
                    }


                    newRigaOfferta.SetLocations(locationsC);

                    // The mirror drawing swap runs independently of CADVisibility here as well.
                    if (rigainterna.Mirror)
                    {
                      if (newRigaOfferta.RifArticolo != null)
                      {
                        var articoloBlocco = db.ArticoliBlocchi.Where(x => x.Articolo.Id == newRigaOfferta.RifArticolo.Id && !string.IsNullOrEmpty(x.Filedwg) && !x.Filedwg.Equals(newRigaOfferta.Filedwg, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                        if (articoloBlocco != null)
                        {
                          newRigaOfferta.Filedwg = articoloBlocco.Filedwg;
                        }
                      }
                    }

                    db.SaveChanges();
                  }
                  else
                  {
                    // Same condition as in the XP modular section, written as nested tests: an
                    // accessory, hidden from the offer, visible in CAD.
                    if (rigainterna.Type.IsAccessory())
                    {
                      if (!rigainterna.OfferVisibility)
                      {
                        if (rigainterna.CADVisibility)
                        {
                          bool fileExist = false;

                          if (!string.IsNullOrEmpty(rigainterna.FileCad))
                          {
                            FileInformations fileInformations = new FileInformations();
                            fileInformations.FileCategory = velsaVex.Enums.FileCategory.Local;
                            fileInformations.FileName = ItemsCadPath(rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad);

                            if (fileInformations.FileName != null)
                            {
                              MediaController mediaController = new MediaController();
                              fileExist = mediaController.ManageDownloadCadsFromBlobStorageToLocalDisk(fileInformations, db.CurrentTenant.Descrizione);
                            }
                          }

                          var locationsC = new List<Location>();


                          if (riga.PlaceAccessoriesRelative && rigaCad != null)
                          {
                            locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, TipoLocation = Enums.TipoLocation.HiddenItem, Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigaCad.X + rigainterna.X, Y = rigaCad.Y + rigainterna.Y, Z = rigaCad.Z + rigainterna.Z, Rotation = rigaCad.RotationZ + rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.Therma });
                          }
                          else
                          {
                            locationsC.Add(new Location() { FileCAD = fileExist ? String.Format("{0}/{1}", rigainterna.Brand.ToBrandDescritpion(), rigainterna.FileCad) : null, TipoLocation = Enums.TipoLocation.HiddenItem, Stato = rigainterna.Mirror ? Stato.Specchiato : null, X = rigainterna.X, Y = rigainterna.Y, Z = rigainterna.Z, Rotation = rigainterna.RotationZ, ConfiguratorType = Enums.Configurators.Therma });
                          }


                          // The location goes onto the last article row, which may belong to an
                          // earlier line or section when this line has none yet.
                          OffertaRiga rigaPerNuoviLocation = db.OfferteRighe.FirstOrDefault(x => x.Id == LastArticoloRowId);

                          if (rigaPerNuoviLocation != null)
                          {
                            var l = rigaPerNuoviLocation.Locations;
                            l.AddRange(locationsC);
                            rigaPerNuoviLocation.SetLocations(l);
                          }


                          // Saves the anchor row's extended location list.
                          db.SaveChanges();
                        }
                      }
                    }

                  }
                }

                if (ThreadId.HasValue)
                {
                  ThreadManagerController.CheckThreadCancelled(ThreadId, percentageAddColum);
                }
              }
            }
          }

          #endregion


          #region SELF SERVICE MCODE

          // Self-service lines carry ready-made codes in MCodes. Each valid code becomes one row
          // under its line's root, always resolved by brand name and workgroup without a price
          // list lookup. Prices, dimensions and description come straight from the export.
          if (conf.SelfServiceLines != null)
          {
            foreach (var mCode in conf.SelfServiceLines)
            {
              OffertaRiga newRighaOffertaRootConfigurazione;
              if (allOffertaRighe.Count == 0)
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, referenceRowForNewRow, beforeAfterChild, FileDwg, false);
              }
              else
              {
                newRighaOffertaRootConfigurazione = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Configuration, allOffertaRighe.Last().Id, 1, FileDwg, false);
              }

              newRighaOffertaRootConfigurazione.Quantita = 1;
              SezioneId = newRighaOffertaRootConfigurazione.Id;

              db.SaveChanges();

              allOffertaRighe.Add(newRighaOffertaRootConfigurazione);


              // Null or invalid codes create nothing, but progress is still reported for each of
              // them.
              foreach (var mCodeDetail in mCode.MCodes)
              {
                if (mCodeDetail != null)
                {
                  if (mCodeDetail.IsValid)
                  {
                    int ChildState = 0;

                    // Every code sits directly under its line's root. Codes are never nested under
                    // the last article row, although LastArticoloRowId is still updated below.
                    referenceRowForNewRow = SezioneId;

                    if (referenceRowForNewRow != null && referenceRowForNewRow != Guid.Empty)
                    {
                      ChildState = 2;
                    }

                    OffertaRiga newRigaOfferta = null;
                    Brand brand = null;

                    string brandFromTxt = mCodeDetail.Brand != BrandName.NotInList ? mCodeDetail.Brand.ToBrandDescritpion() : mCodeDetail.BrandNameFromTxt;

                    // The brand is looked up by description ignoring case and kept only if the
                    // workgroup allows it, as in the sections without a price list.
                    brand = db.Brands.Where(x => x.Descrizione.Equals(brandFromTxt, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (brand != null)
                    {
                      if (!allBrandsAssociated2Workgroup.Contains(brand.Id))
                        brand = null;
                    }

                    var artId = FindArticoloId(mCodeDetail.Code, brand, db);

                    if (artId != Guid.Empty)
                    {
                      var rows = new List<OffertaRiga>();

                      rows.Add(new OffertaRiga() { Tipo = mCodeDetail.Type, RifArticolo = new Articolo { Id = artId }, Quantita = mCodeDetail.Quantity });
                      newRigaOfferta = BuildOfferRow(tenantValute, OffertaTestataId, null, UserId, rows, referenceRowForNewRow, ChildState, FileDwg, false);
                    }
                    else
                    {
                      // A placeholder row is built and flagged here as elsewhere, and the export
                      // data set below is then written onto it too.
                      newRigaOfferta = CreateOffertaRiga(OffertaTestataId, UserId, mCodeDetail.Type, referenceRowForNewRow, ChildState, FileDwg, false);
                      newRigaOfferta.Codice = mCodeDetail.Code;
                      newRigaOfferta.Quantita = mCodeDetail.Quantity;


                      // aggiorno eventuale fornitore presente in BrandNameFromTxt
                      var brandFromTxt2 = mCodeDetail.Brand != BrandName.NotInList ? mCodeDetail.Brand.ToBrandDescritpion() : mCodeDetail.BrandNameFromTxt;

                      if (!String.IsNullOrEmpty(brandFromTxt2))
                      {
                        newRigaOfferta.RifFornitore = db.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(brandFromTxt2));
                        newRigaOfferta.RifFornitore_Id = newRigaOfferta?.RifFornitore?.Id;
                      }

                      newRigaOfferta.Missingdata = true;
                      db.SaveChanges();
                    }

                    if (newRigaOfferta != null)
                    {
                      if (newRigaOfferta.IsArticolo)
                      {
                        LastArticoloRowId = newRigaOfferta.Id;
                      }

                      // List and cost prices from the export replace any values already on the
                      // row.
                      newRigaOfferta.ImportoListino = mCodeDetail.ListPrice;
                      newRigaOfferta.ImportoAcquisto = mCodeDetail.CostPrice;

                      // Dimensions are parsed with the invariant culture, so "600.5" gives 600.5
                      // on any server locale. A null value or non-numeric text throws, and the
                      // outer catch then ends the whole call with null.
                      newRigaOfferta.Larghezza = double.Parse(mCodeDetail.Width, System.Globalization.CultureInfo.InvariantCulture);
                      newRigaOfferta.Profondita = double.Parse(mCodeDetail.Depth, System.Globalization.CultureInfo.InvariantCulture);
                      newRigaOfferta.Altezza = double.Parse(mCodeDetail.Height, System.Globalization.CultureInfo.InvariantCulture);
                      newRigaOfferta.DescrizBreve = mCodeDetail.Description;
                      // Each row gets a drawing name built from a new Guid, so no two codes share
                      // a file name.
                      newRigaOfferta.Filedwg = String.Concat(Guid.NewGuid().ToString(), "_brickPattern.dwg");

                      List<Location> locations = new List<Location>();

                      // The last article among this code's inner details, used as the origin for
                      // relative accessories. Its scope is one code, whereas rigaCad in the other
                      // sections spans a whole line.
                      Detail rigacollegata = null;

                      // Every inner detail, of any type and without a validity check, becomes a
                      // location carrying an MCodeDetail with its code, CAD file, type and brand.
                      // The single row therefore holds the layout of the whole code.
                      foreach (var detailInternal in mCodeDetail.Details)
                      {
                        if (detailInternal.Type.IsArticle())
                        {
                          rigacollegata = detailInternal;
                        }

                        if (mCode.PlaceAccessoriesRelative)
                        {
                          if (detailInternal.Type.IsAccessory() && rigacollegata != null)
                          {
                            // Relative accessories are offset from rigacollegata. For example,
                            // article X 200 plus accessory X 30 gives X 230.
                            locations.Add(new Location() { MCodeDetail = new MCodeDetail() { Codice = detailInternal.Code, FileCad = detailInternal.FileCad, TipoRiga = detailInternal.Type, Brand = detailInternal.Brand != BrandName.NotInList ? detailInternal.Brand.ToBrandDescritpion() : detailInternal.BrandNameFromTxt }, Stato = detailInternal.Mirror ? Stato.Specchiato : null, X = rigacollegata.X + detailInternal.X, Y = rigacollegata.Y + detailInternal.Y, Z = rigacollegata.Z + detailInternal.Z, Rotation = rigacollegata.RotationZ + detailInternal.RotationZ });
                          }
                          else
                          {
                            locations.Add(new Location() { MCodeDetail = new MCodeDetail() { Codice = detailInternal.Code, FileCad = detailInternal.FileCad, TipoRiga = detailInternal.Type, Brand = detailInternal.Brand != BrandName.NotInList ? detailInternal.Brand.ToBrandDescritpion() : detailInternal.BrandNameFromTxt }, Stato = detailInternal.Mirror ? Stato.Specchiato : null, X = detailInternal.X, Y = detailInternal.Y, Z = detailInternal.Z, Rotation = detailInternal.RotationZ });
                          }
                        }
                        else
                        {
                          locations.Add(new Location() { MCodeDetail = new MCodeDetail() { Codice = detailInternal.Code, FileCad = detailInternal.FileCad, TipoRiga = detailInternal.Type, Brand = detailInternal.Brand != BrandName.NotInList ? detailInternal.Brand.ToBrandDescritpion() : detailInternal.BrandNameFromTxt }, Stato = detailInternal.Mirror ? Stato.Specchiato : null, X = detailInternal.X, Y = detailInternal.Y, Z = detailInternal.Z, Rotation = detailInternal.RotationZ });
                        }
                      }


                      // creazione connessioni                  
                      foreach (var connection in mCodeDetail.Connections)
                      {
                        // Each non-null connection is passed to AddMCodeConnectionInDb, which
                        // returns a list of ids. Each id is loaded, linked to this row in both
                        // directions and, when possible, given a location.
                        if (connection != null)
                        {
                          AllacciamentoRigaOffertaController _allacciamentiZ = new AllacciamentoRigaOffertaController(db.CurrentTenant.Descrizione);
                          var listaIds = _allacciamentiZ.AddMCodeConnectionInDb(connection);

                          //associo gli allacciamenti alla riga offerta
                          if (listaIds != null)
                          {
                            foreach (Guid id in listaIds)
                            {
                              AllacciamentoRigaOfferta allacciamentoRigaOfferta = db.AllacciamentiRigheOfferte.FirstOrDefault(x => x.Id == id);

                              // Allacciamenti may be null on a freshly built row, so the list is
                              // created on first use.
                              if (newRigaOfferta.Allacciamenti == null)
                              {
                                newRigaOfferta.Allacciamenti = new List<AllacciamentoRigaOfferta>();
                              }

                              newRigaOfferta.Allacciamenti.Add(allacciamentoRigaOfferta);

                              allacciamentoRigaOfferta.RigaOfferta = newRigaOfferta;

                              // X, Y and Height must all be specified. If any one is missing, the
                              // connection stays linked to the row but gets no location; when all
                              // are present, Height becomes the location's Z.
                              if (connection.XSpecified)
                              {
                                if (connection.YSpecified)
                                {
                                  if (connection.HeightSpecified)
                                  {
                                    Location location = new Location();
                                    location.AllacciamentoRigaOfferta_Id = allacciamentoRigaOfferta.Id;
                                    location.X = connection.X;
                                    location.Y = connection.Y;
                                    location.Z = connection.Height;

                                    locations.Add(location);
                                  }
                                }
                              }
                            }
                          }
                        }
                      } //end creazione connessioni

                      // Locations are set once, after both the inner-detail and the connection
                      // entries are in the list.
                      newRigaOfferta.SetLocations(locations);

                      // Totals are recomputed after the export prices have been written, first the
                      // purchase totals and then the unit totals, rounded according to the offer
                      // header's setting.
                      newRigaOfferta.CalcolaImportiAcquistoTotale();
                      newRigaOfferta.CalcolaImportiUnitarioTotale(newRigaOfferta.RifIdOfferta.ArrotondaDecimaliNormalized);

                      // A single save commits the row's prices, dimensions, locations and
                      // connection links.
                      db.SaveChanges();
                    }
                  }
                }

                if (ThreadId.HasValue)
                {
                  ThreadManagerController.CheckThreadCancelled(ThreadId, percentageAddColum);
                }
              }
            }
          }


          #endregion


          // After every section, the offer is synchronised through a new controller for the
          // current tenant, with the two flags passed as false and true.
          OffertaTestataController otc= new OffertaTestataController(db.CurrentTenant?.Descrizione);
          otc.SyncOfferte(OffertaTestataId, false, true);

          if (ThreadId.HasValue)
          {
            // The task is closed with the message list.
            ThreadManagerController.UpdateTask(ThreadId, elaborationMessages);
          }

          // Holds only the configuration root rows. When conf contains only generic lines, this is
          // an empty list, not null.
          return allOffertaRighe;
        }

        catch (ThreadAbortException)
        {
          // A thread abort is treated as cancellation: it is logged with this method's name in the
          // localized cancel message, and the task is closed.
          new DataExchangeWriteLog() { ErrorID = 5726, ErrorMessage = String.Format(BackOfficeResManager.GetString(Properties.Resources.RequestedTaskToCancel), ThreadManagerController.ThreadInfo.ThreadMethods.CreazioneRigheDaCodiciArticoloInternalNew.ToString()) }.Write();

          if (ThreadId.HasValue)
          {
            ThreadManagerController.UpdateTask(ThreadId, null);
          }
          return null;
        }
        catch (Exception ex)
        {
          // Any other failure logs only the exception message and closes the task. Rows committed
          // before the failure stay in place.
          new DataExchangeWriteLog() { ErrorID = 5727, ErrorMessage = ex.Message }.Write();

          if (ThreadId.HasValue)
          {
            ThreadManagerController.UpdateTask(ThreadId, null);
          }
          return null;
        }
      }
      

    }

}
