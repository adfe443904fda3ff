/*
 * Builds the offer's model objects from export rows and database rows. CreateLinkPropertyInstances
 * maps fields of an ExportRow onto the properties that a link's type declares. LoadArticle,
 * LoadBrand and LoadCustomerRecord query through axSql and write a line to logSource through
 * ImportValidator.AppendLog when a lookup finds nothing. LoadArticle calls LoadBrand for every
 * article it builds. AssignListini then matches the brand description stored on the article
 * against the header's price lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Data;
using velsaVex.Models;

using EmbeddedResources;

namespace iQuoteLibraryImport
{

	public partial class frmProQuoteOfferExport : Form
	{
		/// <summary>
		/// Walks the link type's properties in their declared order and yields at most one instance
		/// per property, so the result follows that same order. Properties whose name matches no
		/// branch produce nothing.
		/// </summary>
		private List<ProprietaIstanzaAllacciamentoRigaOfferta> CreateLinkPropertyInstances(Allacciamento allacciamento, ExportRow rigaOfferta, AllacciamentoRigaOfferta RiferimentoOffertaRiga)
		{
			ProprietaIstanzaAllacciamentoRigaOfferta iRigaProprieta;
			List<ProprietaIstanzaAllacciamentoRigaOfferta> listaRigheProprietaRiga = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
			foreach (ProprietaTipoAllacciamento itemTypeProperty in allacciamento.Type.Proprieta)
			{
				// The property name is upper-cased, but the resource strings are compared with
				// ordinal ==, so a resource string must itself be upper case to ever match.
				string internalName = itemTypeProperty.Proprieta.InternalName.ToUpper();

				if (internalName == StringResources.GetString(6544))
				{
					// An empty or null field means no instance at all for this property, rather
					// than an instance with an empty value.
					if (String.IsNullOrEmpty(rigaOfferta.CustomerName)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.CustomerName, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6590))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Territory)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Territory, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6613))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Description)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Description, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6630))
				{
					if (String.IsNullOrEmpty(rigaOfferta.CustomerCode)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.CustomerCode, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6680))
				{
					// Numeric fields use zero as their "no value" marker, so an Amount of 0 is
					// dropped while 12.5 produces an instance.
					if (rigaOfferta.Amount == 0) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Amount, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6693))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Currency)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Currency, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6734))
				{
					// The same zero rule applies to Discount, so a discount of exactly 0 is never
					// exported.
					if (rigaOfferta.Discount == 0) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Discount, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6745))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Notes)) continue;
					// Like every other branch, this one sets Proprieta on the created instance.
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Notes, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6770))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Status)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Status, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6803))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Reference)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Reference, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6836))
				{
					if (String.IsNullOrEmpty(rigaOfferta.Salesperson)) continue;
					iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Salesperson, RiferimentoOffertaRiga);
					iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
					if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
				}
				else if (internalName == StringResources.GetString(6901))
				{
					// This is the same skip-on-empty rule as the other branches, written as a
					// positive test instead of continue.
					if (!String.IsNullOrEmpty(rigaOfferta.Channel))
					{
						iRigaProprieta = CreaProprietaIstanza(itemTypeProperty.Proprieta.ValueType, rigaOfferta.Channel, RiferimentoOffertaRiga);
						iRigaProprieta.Proprieta = itemTypeProperty.Proprieta;
						if (iRigaProprieta != null) listaRigheProprietaRiga.Add(iRigaProprieta);
					}
				}
			}

			// Returns an empty list when the type has no properties or every mapped field is
			// empty.
			return listaRigheProprietaRiga;
		}

		/// <summary>
		/// Looks for the article first through the alias table and then directly by bar code, pack
		/// code and article key. Returns null, after logging, when neither lookup finds a row.
		/// </summary>
		private Articolo LoadArticle(DataRow CustomerOwnerArticolo)
		{
			Articolo oArticolo = null;

			// These keys are read up front because the fallback query and the final log message
			// both need them.
			string BarCodeKey = CustomerOwnerArticolo.Field<string>(StringResources.GetString(1323));
			string PackCodeKey = CustomerOwnerArticolo.Field<string>(StringResources.GetString(6916));
			long RifArticoloAlias = CustomerOwnerArticolo.Field<long>(StringResources.GetString(6931));

			DataTable dtArticoloAlias = axSql.getTable(String.Format(StringResources.GetString(6968), RifArticoloAlias));

			if (dtArticoloAlias != null)
			{

				if (dtArticoloAlias.Rows.Count > 0)
				{
					// Each alias row that resolves to an article replaces the previous one, so
					// when several aliases match, the last one wins.
					foreach (DataRow RigaArticoloAlias in dtArticoloAlias.Rows)
					{
						long RifArticolo = RigaArticoloAlias.Field<long>(StringResources.GetString(7081));
						DataTable dtArticolo = axSql.getTable(string.Format(StringResources.GetString(7104), RifArticolo));

						if (dtArticolo != null)
						{
							if (dtArticolo.Rows.Count > 0)
							{
								oArticolo = new Articolo();

								oArticolo.Codice = dtArticolo.Rows[0].Field<string>(StringResources.GetString(1323));
								oArticolo.Modello = dtArticolo.Rows[0].Field<string>(StringResources.GetString(6916));

								long RifBrand = dtArticolo.Rows[0].Field<long>(StringResources.GetString(7187));

								oArticolo.RifBrand = LoadBrand(RifBrand);
							}
						}
					}
				}
			}

			// The direct lookup runs only when no alias produced an article, including when the
			// alias table returned null or no rows.
			if (oArticolo == null)
			{
				long RifArticoloKey = CustomerOwnerArticolo.Field<long>(StringResources.GetString(7204));

				// Single quotes in the two string keys are doubled before being placed in the
				// query text, so O'Brien becomes O''Brien.
				DataTable dtArticolo = axSql.getTable(string.Format(StringResources.GetString(7241), BarCodeKey?.Replace("'", "''"), PackCodeKey?.Replace("'", "''"), RifArticoloKey));

				if (dtArticolo != null)
				{
					if (dtArticolo.Rows.Count > 0)
					{
						oArticolo = new Articolo();

						oArticolo.Codice = dtArticolo.Rows[0].Field<string>(StringResources.GetString(1323));
						oArticolo.Modello = dtArticolo.Rows[0].Field<string>(StringResources.GetString(6916));

						// The brand is loaded with the brand column from the row that was found.
						oArticolo.RifBrand = LoadBrand(dtArticolo.Rows[0].Field<long>(StringResources.GetString(7187)));
					}
				}
			}

			if (oArticolo == null)
			{
				// The log line is built from the unescaped keys, so it shows the values exactly as
				// they were read from the row.
				string sQuery = string.Format(StringResources.GetString(7415), BarCodeKey, PackCodeKey);
				ImportValidator.AppendLog(logSource, sQuery, false);
			}

			return oArticolo;
		}

		/// <summary>
		/// Always returns a Brand object, never null. When the brand row is missing, Descrizione
		/// keeps its default value and a log line is written.
		/// </summary>
		private Brand LoadBrand(long RifBrand)
		{
			Brand oBrand = new Brand();

			DataTable dtBrand = axSql.getTable(string.Format(StringResources.GetString(7575), RifBrand));

			if (dtBrand != null && dtBrand.Rows.Count > 0)
			{
				oBrand.Descrizione = dtBrand.Rows[0].Field<string>(StringResources.GetString(7656));
			}

			else
			{
				string sQuery = string.Format(StringResources.GetString(7679), RifBrand);
				ImportValidator.AppendLog(logSource, sQuery, false);
			}

			return oBrand;
		}

		/// <summary>
		/// The price lists are chosen by matching the article's brand description to the brand of a
		/// header list; the first match wins. When there is no article, brand or match, the line's current
		/// price lists are left as they are.
		/// </summary>
		private void AssignListini(ref OffertaRiga riga, OffertaTestata testata)
		{
			try
			{

				if (riga.RifArticolo != null)
				{
					if (riga.RifArticolo.RifBrand != null)
					{
						string brand = riga.RifArticolo.RifBrand.Descrizione;
						
						// Compares the brand with ordinal string equality, so the match is
						// case-sensitive and a null description matches only a list whose Brand is
						// null.
						var listino = testata.Listini.FirstOrDefault(predicate: no => no.Brand == brand);

						if (listino != null)
						{
							riga.RifIdListino = listino.Listino;
							// Each _Id field mirrors the Id of the object just assigned and
							// becomes null when that object is null.
							riga.RifIdListino_Id = riga.RifIdListino?.Id;
							riga.RifIdListinoCosto = listino.ListinoCosto;
							riga.RifIdListinoCosto_Id = riga.RifIdListinoCosto?.Id;
						}
					}
				}
			}
			catch (Exception ex)
			{
				string logMessage = string.Format(StringResources.GetString(7780), riga.Codice, ex.Message);
				ImportValidator.AppendLog(logSource, logMessage, false);

				// After any failure both price lists and their ids are cleared, so a half-assigned
				// line does not keep a mismatched sale and cost pair.
				riga.RifIdListino = null;
				riga.RifIdListino_Id = riga.RifIdListino?.Id;
				riga.RifIdListinoCosto = null;
				riga.RifIdListinoCosto_Id = riga.RifIdListinoCosto?.Id;
			}
		}

		/// <summary>
		/// Returns null when the customer or supplier row is not found. Otherwise returns the
		/// filled record, even if FillAnagrafica reports failure.
		/// </summary>
		private Anagrafica LoadCustomerRecord(long RifCustomerSupplier)
		{
			Anagrafica oAnagrafica = null;

			DataTable dtCustomerSupplier = axSql.getTable(String.Format(StringResources.GetString(7885), RifCustomerSupplier));

			if (dtCustomerSupplier != null && dtCustomerSupplier.Rows.Count > 0)
			{
				oAnagrafica = new Anagrafica();

				// The addresses are queried only when FillAnagrafica returns true.
				bool esito = FillAnagrafica(oAnagrafica, dtCustomerSupplier.Rows[0]);

				if (esito)
				{

					DataTable dtCustomerSupplierIndirizzi = axSql.getTable(String.Format(StringResources.GetString(7972), RifCustomerSupplier));

					if (dtCustomerSupplierIndirizzi != null)
					{
						if (dtCustomerSupplierIndirizzi.Rows.Count > 0)
						{
							// Contatti is replaced with a new empty list only when at least one
							// address row exists. Otherwise it is left as Anagrafica's own
							// default.
							oAnagrafica.Contatti = new List<AnagraficaContatto>();

							foreach (DataRow riga in dtCustomerSupplierIndirizzi.Rows)
							{
								AnagraficaIndirizzo iAnagraficaIndirizzo = new AnagraficaIndirizzo();

								// An address is linked back to the record through its Anagrafica
								// property only when FillIndirizzo succeeds.
								if (FillIndirizzo(iAnagraficaIndirizzo, riga)) iAnagraficaIndirizzo.Anagrafica = oAnagrafica;
							}

						}
					}

				}
			}
			else
			{
				// A key of -1 is skipped silently, while any other key with no matching row is
				// logged.
				if (RifCustomerSupplier != -1)
				{
					string sQuery = string.Format(StringResources.GetString(8083), RifCustomerSupplier);
					ImportValidator.AppendLog(logSource, sQuery, false);
				}
			}

			return oAnagrafica;
		}
	}
}
