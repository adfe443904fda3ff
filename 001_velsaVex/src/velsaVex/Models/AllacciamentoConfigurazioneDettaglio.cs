/*
 * Stores one detail row of a connection configuration: three optional offsets, a symbol of at most
 * 260 characters, optional links to two parent entities and a list of property instances. Clone
 * builds a copy that keeps the parent links but duplicates the property list.
 */
namespace velsaVex.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.Generic;
    
    public class AllacciamentoConfigurazioneDettaglio : TabellaBase
    {

        public Nullable<double> DeltaX { get; set; }
        public Nullable<double> DeltaY { get; set; }
        public Nullable<double> DeltaZ { get; set; }
        [MaxLength(260)]
        public string Simbolo { get; set; }

        [ForeignKeyAttribute("AllacciamentoConfigurazione")]
        public Nullable<System.Guid> AllacciamentoConfigurazione_Id { get; set; }
        public virtual AllacciamentoConfigurazione AllacciamentoConfigurazione { get; set; }

        [ForeignKeyAttribute("Allacciamento")]
        public Nullable<System.Guid> Allacciamento_Id { get; set; }
        public virtual Allacciamento Allacciamento { get; set; }

        [InversePropertyAttribute("AllacciamentoConfigurazioneDettaglio")]
        public List<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio> Proprieta { get; set; }

        /// <summary>
        /// The copy gets a new Id. MemberwiseClone copies the Guid foreign keys and navigation
        /// references as they are, so the clone shares both parents with the source.
        /// </summary>
        public AllacciamentoConfigurazioneDettaglio Clone()
        {
            var newElement = (AllacciamentoConfigurazioneDettaglio)MemberwiseClone();
            newElement.Id = Guid.NewGuid();
            // This replaces the list that the shallow copy still shares with the source. A source
            // with no list gives the clone an empty one.
            newElement.Proprieta = new List<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio>();
            if(this.Proprieta!=null)
                foreach (var item in this.Proprieta)
                {
                    var newProprietaIstanzaAllacciamentoConfigurazioneDettaglio = item.Clone();
                    // Each cloned property is pointed back at the new detail instead of the
                    // source.
                    newProprietaIstanzaAllacciamentoConfigurazioneDettaglio.AllacciamentoConfigurazioneDettaglio = newElement;
                    newElement.Proprieta.Add(newProprietaIstanzaAllacciamentoConfigurazioneDettaglio);
                }
            return newElement;
        }
    }
}
