/*
 * Entity holding a property instance that is tied, through a nullable foreign key, to an optional
 * AllacciamentoConfigurazioneDettaglio row. Clone gives a copy that can be stored as its own
 * record.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ProprietaIstanzaAllacciamentoConfigurazioneDettaglio: ProprietaTabellaBase
    {
        public ProprietaIstanzaAllacciamentoConfigurazioneDettaglio() { }


        [ForeignKey("AllacciamentoConfigurazioneDettaglio")]
        public Guid? AllacciamentoConfigurazioneDettaglio_Id { get; set; }
        public virtual AllacciamentoConfigurazioneDettaglio AllacciamentoConfigurazioneDettaglio { get; set; }

        /// <summary>
        /// Shallow copy: every member, including the navigation reference, is shared with the
        /// original. Only Id is replaced with a new Guid, so the copy does not clash with the
        /// original as a key.
        /// </summary>
        public ProprietaIstanzaAllacciamentoConfigurazioneDettaglio Clone()
        {
            ProprietaIstanzaAllacciamentoConfigurazioneDettaglio copy = (ProprietaIstanzaAllacciamentoConfigurazioneDettaglio)MemberwiseClone();
            copy.Id = Guid.NewGuid();
            return copy;
        }
    }


}
