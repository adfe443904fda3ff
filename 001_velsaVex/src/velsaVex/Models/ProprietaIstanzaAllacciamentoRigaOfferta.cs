/*
 * Entity Framework entity for a property value attached to an AllacciamentoRigaOfferta row, with
 * the value fields coming from ProprietaTabellaBase. It adds a copy with a fresh Id, a comparison
 * of values that ignores identity, and a text rendering chosen by ValueType.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;
using System.Collections.Generic;

namespace velsaVex.Models
{
    public class ProprietaIstanzaAllacciamentoRigaOfferta : ProprietaTabellaBase
    {
        [ForeignKey("AllacciamentoRigaOfferta")]
        public Nullable<Guid> AllacciamentoRigaOfferta_Id { get; set; }
        public virtual AllacciamentoRigaOfferta AllacciamentoRigaOfferta { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares StrValue, Proprieta and the parent row
        /// with the original. Only Id is replaced, so the copy can be stored as a new row.
        /// </summary>
        public ProprietaIstanzaAllacciamentoRigaOfferta Clone()
        {
            var ret = (ProprietaIstanzaAllacciamentoRigaOfferta)this.MemberwiseClone();
            ret.Id = Guid.NewGuid();
            return ret;
        }

        /// <summary>
        /// Compares stored values only, never Id or the parent row, and returns false for a null
        /// argument.
        /// </summary>
        public bool Similar(ProprietaIstanzaAllacciamentoRigaOfferta CompareItem)
        {
            if (CompareItem == null)
                return false;

            var ret = true;

            ret = ret && this.DateValue == CompareItem.DateValue;
            // A null double and 0 count as equal here, since both become 0. The date and int
            // comparisons still tell null apart from a value.
            ret = ret && this.DblValue.GetValueOrDefault() == CompareItem.DblValue.GetValueOrDefault();
            ret = ret && this.IntValue == CompareItem.IntValue;
            ret = ret && this.ValueType == CompareItem.ValueType;
            ret = ret && this.Proprieta?.Id == CompareItem.Proprieta?.Id;

            // A missing StrValue matches a present one only when that one's DescrizioneBase is
            // null or empty. These checks can only turn the result false.
            if (this.StrValue == null && CompareItem.StrValue != null)
                if (!string.IsNullOrEmpty(CompareItem.StrValue.DescrizioneBase))
                    ret = false;

            if (this.StrValue != null && CompareItem.StrValue == null)
                if (!string.IsNullOrEmpty(this.StrValue.DescrizioneBase))
                    ret = false;

            if (this.StrValue != null && CompareItem.StrValue != null)
                ret = ret && this.StrValue.Similar(CompareItem.StrValue);

            return ret;
        }

        public override string ToString()
        {
            var s = base.ToString();
            switch (this.ValueType)
            {
                // A bool is rendered from IntValue, so it prints as a number. Value types outside
                // this switch keep the text from base.ToString().
                case ValueTypes.TypeBool:
                    s = this.IntValue == null ? "" : IntValue.ToString();
                    break;
                case ValueTypes.TypeDate:
                    s = this.DateValue == null ? "" : DateValue.ToString();
                    break;
                case ValueTypes.TypeDouble:
                    s = this.DblValue == null ? "" : DblValue.ToString();
                    break;
                case ValueTypes.TypeInt:
                    s = this.IntValue == null ? "" : IntValue.ToString();
                    break;
                case ValueTypes.TypeString:
                    s = this.StrValue == null ? "" : StrValue.DescrizioneLocalizzata;
                    break;
                default:
                    break;
            }

            return s;
        }
    }
}
