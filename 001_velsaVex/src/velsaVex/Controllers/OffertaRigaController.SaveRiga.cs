/*
 * Merges a posted offer row into its stored entity and saves it. The header reference is resolved
 * first. If the model is not tracked, the stored row is loaded with its handles, connections and
 * children. Scalar values are copied, then each child collection is reconciled by key: matched
 * items are updated, new ones added and missing ones removed. Article or shelf rows then
 * recalculate accessory children, the changes are saved, emptied children are soft-deleted and the
 * offer header is resynchronized. Any error is logged with code 4250 and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;

namespace velsaVex.Controllers
{
	public partial class OffertaRigaController : ControllerBase<OffertaRiga>
	{
		/// <summary>
		/// Returns the saved tracked row, or null in three cases: no row has this id, a concurrency
		/// conflict hits a row that has since vanished, or an exception is caught and logged. The
		/// id is used only when model is not already tracked by db.
		/// </summary>
		internal OffertaRiga SaveRiga(Guid id, OffertaRiga model)
		{
			// Stays null unless the save path completes; the outer catch leaves it null.
			OffertaRiga result = null;
			try
			{
				// The header reference is replaced by the OfferteTestata entity from db. A
				// non-empty foreign key alone is looked up directly. A posted object is reloaded
				// by its Id and the key is resynced, becoming null when no header matches.
				if (model.RifIdOfferta == null)
				{
					if(model.RifIdOfferta_Id != null && model.RifIdOfferta_Id != Guid.Empty)
						model.RifIdOfferta = db.OfferteTestata.Where(t => t.Id == model.RifIdOfferta_Id).FirstOrDefault();
				}
				else
				{
					model.RifIdOfferta = db.OfferteTestata.Where(t => t.Id == model.RifIdOfferta.Id).FirstOrDefault();
					model.RifIdOfferta_Id = model.RifIdOfferta?.Id;
				}

				// db.Entry on an untracked model reports Detached. In that case the stored row is
				// loaded and edited instead, and model only supplies values.
				var existingEntity = db.Entry(model);

				if (existingEntity.State == EntityState.Detached)
				{
					// Eager loading of handles, connections with their handles and targets, the
					// header and the base unit is needed because the reconcile loops below walk
					// these graphs on the stored entity.
					var oFrigheRep = db.OfferteRighe.Include(t => t.CadHandles).Include(t => t.Allacciamenti.Select(a => a.CadHandles)).Include(t => t.Allacciamenti.Select(a => a.Allacciamento)).Include(t => t.RifIdOfferta).Include(t => t.BaseUnit).Where(t => t.Id == id);

					// An unknown id ends the call with null before anything is changed.
					if (oFrigheRep.Count() != 0)
					{
						var primoRecord = oFrigheRep.FirstOrDefault();
						primoRecord.Childrens = db.OfferteRighe.Where(t => t.Parent != null && t.Parent.Id == primoRecord.Id).Include(t => t.Allacciamenti.Select(a => a.Allacciamento)).Include(t => t.CadHandles).Include(t => t.BaseUnit).ToList();
						
						existingEntity = db.Entry(primoRecord);
					}
					else return null;
				}

				// The quantity before the copy is kept so the child recalculation can tell whether
				// it changed.
				var quantita = existingEntity.Entity.Quantita;

				model.DataModifica = DateTime.Now;
				// SetValues copies only scalar properties, including the DataModifica just set;
				// navigation collections are reconciled by hand below.
				existingEntity.CurrentValues.SetValues(model);
				
				// A null handle list in model clears the stored collection; a non-null list is
				// merged.
				if (model.CadHandles != null)
				{
					var handleRemove = new List<CadHandleRigaOfferta>();
					var handleAdd = new List<CadHandleRigaOfferta>();


					// A stored handle matches an incoming one on the same parent row Id (two nulls
					// count as equal) and the same Handle, with HandleType equal or null in the
					// incoming item. Matched handles take the incoming fields; unmatched ones are
					// queued for removal.
					foreach (var CadHandles in existingEntity.Entity.CadHandles)
					{
						if (CadHandles != null)
						{
						    var handles = model.CadHandles.Where(t => t.RigaOfferta?.Id == CadHandles.RigaOfferta?.Id && (t.HandleType == null || t.HandleType == CadHandles.HandleType) && (t.Handle == CadHandles.Handle));
							if (handles.Count() > 0)
							{
								// Update field
								var handle = handles.First();
								CadHandles.Handle = handle.Handle;
								CadHandles.HandleAlt = handle.HandleAlt;
								CadHandles.HandleArticolo = handle.HandleArticolo;
								CadHandles.HandleArticoloAlt = handle.HandleArticoloAlt;
								CadHandles.Status = handle.Status;
								CadHandles.HandleType = handle.HandleType;

							}
							else
							{
								handleRemove.Add(CadHandles);
							}
						}
					}

					
					// Here the tolerated null HandleType is the stored one. Incoming handles with
					// no match get RigaOfferta cleared, so the link comes from adding them to the
					// collection.
					foreach (var CadHandles in model.CadHandles)
					{
						if (CadHandles != null)
						{
							if (existingEntity.Entity.CadHandles.Where(t => t.RigaOfferta?.Id == CadHandles.RigaOfferta?.Id && (t.HandleType == null || t.HandleType == CadHandles.HandleType) && t.Handle == CadHandles.Handle).Count() == 0)
							{
								// Add field
								CadHandles.RigaOfferta = null;
								handleAdd.Add(CadHandles);
							}
						}
					}

					// Changes are applied after the loops because altering a collection while
					// enumerating it throws. Example: stored {A, B}, incoming {B, C} gives B
					// updated, A removed, C added.
					foreach (var item in handleAdd)
					{
						existingEntity.Entity.CadHandles.Add(item);
					}
					foreach (var item in handleRemove)
					{
						existingEntity.Entity.CadHandles.Remove(item);
					}
				}
				else
				{
					existingEntity.Entity.CadHandles = null;
				}

				// Connections are merged the same way, keyed on parent row Id and target
				// Allacciamento Id. A null list in model clears them.
				if (model.Allacciamenti != null)
				{
					var allacciamentiAdd = new List<AllacciamentoRigaOfferta>();
					var allacciamentiRemove = new List<AllacciamentoRigaOfferta>();


					foreach (var allacciamento in existingEntity.Entity.Allacciamenti)
					{
						if (allacciamento != null)
						{
							var recs = model.Allacciamenti.Where(t => t.RigaOfferta?.Id == allacciamento.RigaOfferta?.Id && t.Allacciamento?.Id == allacciamento.Allacciamento?.Id);
							if (recs.Count() > 0)
							{
								var foundRec = recs.First();

								// Update field
								if (foundRec.Allacciamento == null)
								{
									allacciamento.Allacciamento = null;
								}
								else
								{
									// The target is swapped for the db entity only when its Id
									// differs, so an unchanged target keeps its tracked instance.
									if (allacciamento.Allacciamento == null || !allacciamento.Allacciamento.Id.Equals(foundRec.Allacciamento.Id))
										allacciamento.Allacciamento = db.Allacciamenti.Where(t => t.Id == foundRec.Allacciamento.Id).FirstOrDefault();

								}
								allacciamento.ArchivedCheckout = foundRec.ArchivedCheckout;
								allacciamento.CurrentCheckout = foundRec.CurrentCheckout;
								allacciamento.IdGruppo = foundRec.IdGruppo;
								allacciamento.InternoEsterno = foundRec.InternoEsterno;
								// Simbolo is kept only for external connections; internal ones are
								// stored with a null symbol.
								if(foundRec.InternoEsterno == InternoEsterno.Esterno)
									allacciamento.Simbolo = foundRec.Simbolo;
								else
									allacciamento.Simbolo = null;

								// Connection handles match on parent Id and Handle only, without
								// HandleType. If the incoming record has no handles, every stored
								// handle is queued for removal.
								var handleRemove = new List<CadHandleAllacciamento>();
								var handleAdd = new List<CadHandleAllacciamento>();
								foreach (var hand in allacciamento.CadHandles)
								{
									if (hand != null)
									{
										if (foundRec.CadHandles != null)
										{
											var handles = foundRec.CadHandles.Where(t => t.AllacciamentoRigaOfferta?.Id == hand.AllacciamentoRigaOfferta?.Id && t.Handle == hand.Handle);
											if (handles.Count() > 0)
											{
												var handle = handles.First();
												// Update field
												hand.Handle = handle.Handle;
												hand.HandleArticolo = handle.HandleArticolo;
												hand.HandleAlt = handle.HandleAlt;
												hand.HandleArticoloAlt = handle.HandleArticoloAlt;
												hand.Status = handle.Status;
												hand.HandleType = handle.HandleType;
											}
											else
											{
												handleRemove.Add(hand);
											}
										}
										else
										{
											handleRemove.Add(hand);
										}
									}
								}

								if (foundRec.CadHandles != null)
								{
									foreach (var hand in foundRec.CadHandles)
									{
										if (hand != null)
										{ 
											if (allacciamento.CadHandles.Where(t => t.AllacciamentoRigaOfferta?.Id == hand.AllacciamentoRigaOfferta?.Id && t.Handle == hand.Handle).Count() == 0)
											{
												// Add field
												hand.AllacciamentoRigaOfferta = null;
												handleAdd.Add(hand);
											}
										}
									}
								}

								foreach (var item in handleAdd)
				                {
                                    allacciamento.CadHandles.Add(item);
                                }
								foreach(var item in handleRemove)
                                {
									allacciamento.CadHandles.Remove(item);
                                }



								// Instance properties match on the Proprieta Id. Matched ones copy
								// the double, int and date values, and their localized string
								// value is merged below.
								var proprietaAdd = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
								var proprietaRemove = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
								if (allacciamento.Proprieta != null)
								{
									foreach (var ppp in allacciamento.Proprieta)
									{
										if (ppp != null)
										{
											if (foundRec.Proprieta != null)
											{
												var propre = foundRec.Proprieta.Where(t => t.Proprieta?.Id == ppp.Proprieta?.Id);
												if (propre.Count() > 0)
												{
													var prop = propre.First();
													// Update field
													ppp.DblValue = prop.DblValue;
													ppp.IntValue = prop.IntValue;
													ppp.DateValue = prop.DateValue;
													// With no incoming StrValue the stored one is
													// cleared. With no stored StrValue the incoming one
													// is attached whole, after its languages are swapped
													// for db entities.
													if (prop.StrValue != null)
													{
														if (ppp.StrValue != null)
														{
															ppp.StrValue.DescrizioneBase = prop.StrValue.DescrizioneBase;
															List<ValoreLocalizzatoDescrizione> add = new List<ValoreLocalizzatoDescrizione>();
															List<ValoreLocalizzatoDescrizione> remove = new List<ValoreLocalizzatoDescrizione>();
															// Descriptions match on Lingua Id. Matched ones take
															// the incoming text and language. Stored ones
															// without a counterpart are removed. Incoming ones
															// missing from storage are pointed at the stored
															// value and added.
															foreach (var desc in ppp.StrValue.Descrizioni)
															{
																if (desc != null)
																{
																	if (prop.StrValue.Descrizioni != null)
																	{
																		var languages = prop.StrValue.Descrizioni.Where(t => t != null && t.Lingua != null && t.Lingua != null && t.Lingua.Id == desc.Lingua.Id);
																		if (languages.Count() > 0)
																		{
																			var langu = languages.First();
																			desc.Descrizione = langu.Descrizione;
																			if (langu.Lingua != null)
																				desc.Lingua = db.Lingue.Where(t => t.Id == langu.Lingua.Id).FirstOrDefault();
																			else
																				desc.Lingua = null;

																		}
																		else
																		{
																			remove.Add(desc);
																		}
																	}
																	else
																	{
																		remove.Add(desc);
																	}
																}
															}
															if (prop.StrValue.Descrizioni != null)
															{
																foreach (var desc in prop.StrValue.Descrizioni)
																{
																	if (desc != null)
																	{ 
																		if (ppp.StrValue.Descrizioni.Where(t => t != null && t.Lingua != null && t.Lingua.Id == desc.Lingua?.Id).Count() == 0)
																		{
																			desc.Valore = ppp.StrValue;
																			if(desc.Lingua != null)
																				desc.Lingua = db.Lingue.Where(t => t.Id == desc.Lingua.Id).FirstOrDefault();

																			add.Add(desc);
																		}
                                                                    }
																}
															}
															foreach(var item in add)
                                                            {
                                                                ppp.StrValue.Descrizioni.Add(item);
                                                            }
															foreach (var item in remove)
															{
																ppp.StrValue.Descrizioni.Remove(item);
															}

														}
														else
														{
															ppp.StrValue = prop.StrValue;
															if (ppp.StrValue.Descrizioni != null)
															{
																foreach (var ll in ppp.StrValue.Descrizioni)
                                                                {
																	ll.Lingua = db.Lingue.Where(t => t.Id == ll.Lingua.Id).FirstOrDefault();
																}
															}
														}
													}
													else
													{
														ppp.StrValue = null;
													}
												}
												else
												{
													proprietaRemove.Add(ppp);
												}
											}
											else
											{
												proprietaRemove.Add(ppp);
											}
										}
									}
								}
								// An incoming property absent from the connection is added only if
								// it holds a value for its ValueType: non-blank description or
								// base text for strings, or a non-null date, double or int. Its
								// Proprieta and Lingue lookups are first replaced with db
								// entities. Example: a TypeInt property with a null IntValue is
								// not added.
								if (foundRec.Proprieta != null)
								{
									foreach (var ppp in foundRec.Proprieta)
									{
										if (ppp != null)
										{ 
											if (allacciamento.Proprieta.Where(t => t.Proprieta?.Id == ppp.Proprieta?.Id).Count() == 0)
											{
												// Add field
												ppp.AllacciamentoRigaOfferta = allacciamento;
												ppp.Proprieta = db.Proprieta.Where(t => t.Id == ppp.Proprieta.Id).FirstOrDefault();
												if (ppp.Proprieta.Descrizioni != null)
												{
													if (ppp.Proprieta.Descrizioni.Count > 0)
														foreach (var dess in ppp.Proprieta.Descrizioni)
														{
															if (dess.Lingua != null)
																dess.Lingua = db.Lingue.Where(t => t.Id == dess.Lingua.Id).FirstOrDefault();
														}
												}
												if (ppp.StrValue != null)
												{
													if (ppp.StrValue.Descrizioni != null)
													{
														if (ppp.StrValue.Descrizioni.Count > 0)
														{
															if (ppp.StrValue.Descrizioni.Any(t => t != null && !string.IsNullOrWhiteSpace(t.Descrizione)) || !string.IsNullOrWhiteSpace(ppp.StrValue.DescrizioneBase))
															{
																foreach (var dess in ppp.StrValue.Descrizioni)
																{
																	if (dess.Lingua != null)
																		dess.Lingua = db.Lingue.Where(t => t.Id == dess.Lingua.Id).FirstOrDefault();
																}
															}
                                                        }
													}
												}
												if ((ppp.ValueType == ValueTypes.TypeString && ppp.StrValue != null && ((ppp.StrValue.Descrizioni != null && ppp.StrValue.Descrizioni.Any(t => t != null && !string.IsNullOrWhiteSpace(t.Descrizione))) || !string.IsNullOrWhiteSpace(ppp.StrValue.DescrizioneBase))) || (ppp.ValueType == ValueTypes.TypeDate && ppp.DateValue != null) || (ppp.ValueType == ValueTypes.TypeDouble && ppp.DblValue != null) || (ppp.ValueType == ValueTypes.TypeInt && ppp.IntValue != null))
												{
													proprietaAdd.Add(ppp);
												}
											}

											else
											{
												// When the property already exists, the incoming
												// item is queued in proprietaRemove if its value is
												// empty for its type.
												if ((ppp.ValueType == ValueTypes.TypeString && (ppp.StrValue == null || ((ppp.StrValue.Descrizioni == null || ppp.StrValue.Descrizioni.All(t => t != null && string.IsNullOrWhiteSpace(t.Descrizione))) && string.IsNullOrWhiteSpace(ppp.StrValue.DescrizioneBase)))) || (ppp.ValueType == ValueTypes.TypeDate && ppp.DateValue == null) || (ppp.ValueType == ValueTypes.TypeDouble && ppp.DblValue == null) || (ppp.ValueType == ValueTypes.TypeInt && ppp.IntValue == null))
                                                    {
                                                        proprietaRemove.Add(ppp);
                                                    }
											}
										}
									}
								}

								foreach (var item in proprietaAdd)
                                {
                                    allacciamento.Proprieta.Add(item);
                                }
								foreach (var item in proprietaRemove)
                                {
                                    allacciamento.Proprieta.Remove(item);
                                }
							}
                            else
                            {
								allacciamentiRemove.Add(allacciamento);
							}
						}
					}

					// For new connections, the parent reference is cleared, the target and
					// property lookups are reloaded from db, and Simbolo is cleared for internal
					// ones.
					foreach (var allacciamento in model.Allacciamenti)
					{
						if (allacciamento != null)
						{
							if (existingEntity.Entity.Allacciamenti.Where(t => t.RigaOfferta?.Id == allacciamento.RigaOfferta?.Id && t.Allacciamento?.Id == allacciamento.Allacciamento?.Id).Count() == 0)
							{
								// Add field
								allacciamento.RigaOfferta = null;
								if (allacciamento.Allacciamento != null)
									allacciamento.Allacciamento = db.Allacciamenti.Where(t => t.Id == allacciamento.Allacciamento.Id).FirstOrDefault();

								foreach (var ppp in allacciamento.Proprieta)
								{
									if (ppp.Proprieta != null)
										ppp.Proprieta = db.Proprieta.Where(t => t.Id == ppp.Proprieta.Id).FirstOrDefault();
								}

								if (allacciamento.InternoEsterno == InternoEsterno.Interno)
									allacciamento.Simbolo = null;
								allacciamentiAdd.Add(allacciamento);
							}
						}
					}

					foreach (var item in allacciamentiAdd)
					{
						existingEntity.Entity.Allacciamenti.Add(item);
					}
					foreach (var item in allacciamentiRemove)
					{
						existingEntity.Entity.Allacciamenti.Remove(item);
					}

				}
				else
				{
					existingEntity.Entity.Allacciamenti = null;
				}


				// Marking the root Modified makes SaveChanges write all its scalar columns, not
				// only those detected as changed.
				existingEntity.State = EntityState.Modified;

				List<OffertaRiga> childNotFounded = new List<OffertaRiga>();
				// For article or shelf rows linked to an offer, children are reloaded and
				// recalculated when the quantity changed or the new quantity is 1.
				if (existingEntity.Entity.IsArticoloOrScaffale)
				{
					if (existingEntity.Entity.RifIdOfferta != null)
					{
						if (quantita != model.Quantita || model.Quantita == 1)
						{
							existingEntity.Entity.Childrens = db.OfferteRighe.Where(t => t.Parent != null && t.Parent.Id == existingEntity.Entity.Id).ToList();
							// Ricalcolo figli accessori
							if (existingEntity.Entity.Childrens != null)
							{
								foreach (var child in existingEntity.Entity.Childrens)
								{
									// With quantity 1, each child's extra accessory quantity is
									// reset to 0. A child whose Quantita is then null or 0 is
									// collected for soft deletion and skips the price
									// recalculation. Example: child Quantita 0 goes into
									// childNotFounded.
									if (model.Quantita == 1)
									{
										child.QuantitaAggiuntivaAccessori = 0;
										if ((child.Quantita == null || child.Quantita == 0) && (child.QuantitaAggiuntivaAccessori == null || child.QuantitaAggiuntivaAccessori == 0))
										{
											childNotFounded.Add(child);
										}
									}

									// The rounding used for unit and total amounts comes from the
									// offer header.
									if (childNotFounded.Where(t => t.Id == child.Id).Count() == 0)
										child.CalcolaImportiUnitarioTotale(existingEntity.Entity.RifIdOfferta.ArrotondaDecimaliNormalized);
								}
							}

						}

					}

				}

				int i = 0;
				try
				{
					// i receives the count of written entries and is not read afterwards.
					i = db.SaveChanges();

					// Soft deletes run after SaveChanges, so the recalculated rows are committed
					// first.
					if (childNotFounded.Count > 0)
					{
						foreach (var c in childNotFounded)
						{
							SoftDelete(c.Id);
						}

					}

					// The header is resynchronized through a new OffertaTestataController built
					// with the current tenant's Descrizione. The two true flags are passed as they
					// stand.
					if (model.RifIdOfferta != null)
					{
						var controllerTestata = new OffertaTestataController(db.CurrentTenant?.Descrizione);
						controllerTestata.SyncOfferte(model.RifIdOfferta.Id, true, true);
					}
				}
				catch (DbUpdateConcurrencyException)
				{
					// On a concurrency failure, null is returned if the row no longer exists.
					// Otherwise the exception is rethrown and reaches the outer catch.
					if (!RecordExists(id))
					{
						return null;

					}
					else
					{
						throw;
					}

				}
				result = existingEntity.Entity;

			}
			catch (Exception exc)
			{
				// Any exception, the rethrown one included, is logged with ErrorID 4250 and its
				// message, and result stays null.
				var LOG = new DataExchangeWriteLog();

				LOG.ErrorID = 4250;
				LOG.ErrorMessage = exc.Message;
				LOG.Update();

			}
			return result;

		}
	}
}
