/*
 * Entity models for offer attachments and CAD handle links, plus plain objects that carry CAD edit
 * events. Allegato and CadHandleAllacciamento pair each nullable foreign-key id with a navigation
 * property. Their Clone methods make shallow copies that get a new Id. Allegato builds an
 * attachment's location from a base path, the folder offer's Id and the file name. EventUpdate
 * bundles EventDetail entries, each holding an entity's state before and after an operation
 * together with its source and destination offer rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;

namespace velsaVex.Models
{
    public class Allegato : TabellaBase
    {
        #region properties

        [ForeignKey("Offerta")]
        public Guid? Offerta_Id { get; set; }
        public virtual OffertaTestata Offerta { get; set; }

        [MaxLength(255)]
        public string Filename { get; set; }
        /// <summary>Names callers use for Filename when matching a drawing's file name.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string FullName => Filename;
        /// <summary>
        /// CadFileName, like FullName, is a read-only alias that returns Filename unchanged and is
        /// kept out of both mapping and JSON.
        /// </summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string CadFileName => Filename;
        public long? FileSize { get; set; }

        [ForeignKey("UtenteCreazione")]
        public Guid? UtenteCreazione_Id { get; set; }
        public virtual LoginUser UtenteCreazione { get; set; }
        [ForeignKey("UtenteModifica")]
        public Guid? UtenteModifica_Id { get; set; }
        public virtual LoginUser UtenteModifica { get; set; }

        public DateTime? DataCreazione { get; set; }
        public DateTime? DataModifica { get; set; }
        public DateTime? DataModificaFile { get; set; }

        /// <summary>
        /// The Id of this offer, not of Offerta, names the subfolder that FullFileName and
        /// RelativeFileName use, so the two references may point at different offers.
        /// </summary>
        [ForeignKey("OffertaAllegatoFolder")]
        public Guid? OffertaAllegatoFolder_Id { get; set; }
        public virtual OffertaTestata OffertaAllegatoFolder { get; set; }

        
        [MaxLength(64)]
        public string Hash { get; set; }

        public TipoAllegato TipoAllegato { get; set; }
        public Stato Stato { get; set; }

        [MaxLength(255)]
        public string Nota { get; set; }

        [ForeignKey("Parent")]
        public Guid? Parent_Id { get; set; }
        public virtual Allegato Parent { get; set; }

        #endregion properties

        #region constructor

        public Allegato() : base()
        {
        }


        #endregion constructor

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares navigation objects such as Offerta,
        /// OffertaAllegatoFolder and Parent and keeps the same foreign-key ids; only Id is
        /// replaced.
        /// </summary>
        public Allegato Clone()
        {
            Allegato newAllegato =(Allegato) MemberwiseClone();
            
            newAllegato.Id = Guid.NewGuid();

            return newAllegato;
        }

        /// <summary>
        /// Returns a path only when the file exists on disk. It returns null if the base path,
        /// Offerta, OffertaAllegatoFolder or Filename is null, or if no file is found. Offerta must
        /// be set even though only the folder offer's Id is used. For example, base "C:\att",
        /// folder Id g and Filename "a.dwg" combine to "C:\att\g\a.dwg" on Windows.
        /// </summary>
        public string FullFileName(string PrivateAttachmentPath)
        {

            if (PrivateAttachmentPath != null)
            {
                if (Offerta != null)
                {
                    if (OffertaAllegatoFolder != null)
                    {
                        if ((Filename != null))
                        {
                            string fullPath = Path.Combine(PrivateAttachmentPath, OffertaAllegatoFolder.Id.ToString(), Filename);

                            if (File.Exists(fullPath))
                            {
                                return fullPath;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the same folder-Id and Filename path as FullFileName, but without the base path
        /// and without checking the disk, so the result may name a missing file. It is null under
        /// the same null conditions.
        /// </summary>
        [NotMapped]
        public string RelativeFileName
        {
            get
            {
                if (Offerta != null)
                {
                    if (OffertaAllegatoFolder != null)
                    {
                        if ((Filename != null))
                        {
                            return Path.Combine(OffertaAllegatoFolder.Id.ToString(), Filename);
                        }
                    }
                }
                return null;
            }
        }
    }
    public class CadHandleAllacciamento : TabellaBase
    {
        #region properties

        [ForeignKey("AllacciamentoRigaOfferta")]
        public Guid? AllacciamentoRigaOfferta_Id { get; set; }
        // Navigation property
        public virtual AllacciamentoRigaOfferta AllacciamentoRigaOfferta { get; set; }

        [MaxLength(255)]
        public string Handle { get; set; }

        [MaxLength(255)]
        public string HandleArticolo { get; set; }

        [MaxLength(255)]
        public string HandleAlt { get; set; }

        [MaxLength(255)]
        public string HandleArticoloAlt { get; set; }

        public Stato? Status { get; set; }

        public TipoCad HandleType { get; set; }

        #endregion properties

        #region constructor

        public CadHandleAllacciamento() : base()
        {

        }

        #endregion constructor

        /// <summary>
        /// Shallow copy with a new Id, as in Allegato.Clone; the copy keeps the same
        /// AllacciamentoRigaOfferta reference and id.
        /// </summary>
        public CadHandleAllacciamento Clone()
        {
            CadHandleAllacciamento newHandle = (CadHandleAllacciamento)MemberwiseClone();
            newHandle.Id = Guid.NewGuid();

            return newHandle;
        }
    }

    /// <summary>
    /// Groups the events applied from a source CAD file and offer header to a destination file and
    /// header.
    /// </summary>
    public class EventUpdate
    {
        #region prop

        public List<EventDetail> Eventi { get; set; }
        public string SourceCadFileName { get; set; }
        public string DestinationCadFileName { get; set; }

        public Guid SourceOffertaTestataId  {get;set;}
        public Guid DestinationOffertaTestataId { get; set; }

        public bool MultiCopy { get; set; }
        #endregion prop
    }
    public class EventDetail
    {
        #region prop

        public string AcStyle {get;set;}

        /// <summary>
        /// entit√† corrente
        /// </summary>
        public EntityDetail Ent {get;set;}

        /// <summary>
        /// entit√† su cui sono state applicate le modifiche
        /// </summary>
        public EntityDetail NewEnt { get; set; }

        public string GroupHandle { get; set; }
        public string GroupHandleNew { get; set; }

        public Models.OperationType Operation {get;set;}

        /// <summary>
        /// riga origine in edit dall'app
        /// </summary>
        public Models.OffertaRiga SourceRow { get; set; }

        /// <summary>
        /// riga di destinazione su cui sono state applicate le modifiche
        /// </summary>
        public Models.OffertaRiga DestRow { get; set; }

        public bool OperationResult { get; set; }

        #endregion prop
    }



    public class EntityDetail
    {
        #region prop
        public string Dwg { get; set; }
        public string Handle { get; set; }
        public string HandleAlt { get; set; }

        /// <summary>
        /// The type does not fix the array's length, so code that reads it must check how many
        /// coordinates are present.
        /// </summary>
        public double[] Location { get; set; }
        public double Rotation { get; set; }
        #endregion prop
    }
}
