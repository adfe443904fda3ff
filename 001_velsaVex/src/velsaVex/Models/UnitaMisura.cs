using velsaVex.DAL;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>
    /// A unit of a Grandezza. A value in this unit times RapportoUnita gives base units: 2 ft ×
    /// 0.3048 = 0.6096 m. Dividing converts back: 0.6096 / 0.0254 = 24 in.
    /// </summary>
    public class UnitaMisura : TabellaBase
    {
        #region Costruttori
        public UnitaMisura()
        {
        }
        #endregion

        #region lista unità di misura da programma

        /// <summary>
        /// Sigla OK
        /// </summary>
        [MaxLength(10)]
        public String Sigla { get; set; }
        /// <summary>
        /// Descrizione
        /// </summary>
        [MaxLength(50)]
        public String Descrizione { get; set; }
        /// <summary>
        /// Grandezza (id)
        /// </summary>
        [ForeignKey("Grandezza")]
        public Guid? Grandezza_Id { get; set; }
        /// <summary>
        /// Grandezza
        /// </summary>
        public virtual Grandezza Grandezza { get; set; }
        /// <summary>
        /// RapportoUnita => fattore di conversione tra l'unità di misura indicata e lo unità di misura predefinita dalla grandezza
        /// cioé trasforma de m dell'unià di misura corrente e diventa un numero di unità predefinite
        /// Es. Grandezza = Lunghezza 
        /// L'unità con RapportoUnita = 1 è il metro
        /// L'unità con RapportoUnita = 0.01 è il centimetro
        /// L'unità con RapportoUnita = 0.3048 è il piede
        /// L'unità con RapportoUnita = 0.0254 è il pollice
        /// Se trasformo con 100 cm in 1 m, oppure 1 m * 100 = 100 cm
        /// Se trasformo con 12 pollici in un piede, oppure 1 piede * 12 = 12 pollici
        /// Se trasformo con 50 cm in mezzo metro, oppure 0.5 m * 100 = 50 cm
        /// </summary>
        public Double RapportoUnita { get; set; }
        /// <summary>
        /// E' usata dal programma ed è protetta
        /// </summary>
        public Boolean? System { get; set; }

        /// <summary>
        /// Not stored in the database; filled per lookup by GetUnitConversion.
        /// </summary>
        [NotMapped]
        /// <summary>
        /// Funzionalità lato client di presentazione al click sull'apposita icona di visualizzare come frazione
        /// </summary>
        public Boolean ShowAsFraction { get; set; }

        [NotMapped]
        /// <summary>
        /// Mostra sempre come numero
        /// </summary>
        public Boolean UseDecimalNumber { get; set; }

        /// <summary>
        /// This expression-bodied property builds a new list on every read, so a caller can change
        /// the result without affecting later reads. Several keys point to the same unit Id.
        /// </summary>
        [NotMapped]
        public static List<ConfigurazioneUnitaMisuraItem> UnitaMisuraDefault =>
            new List<ConfigurazioneUnitaMisuraItem>
            {
                // asse x
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_asse_x", Valore = Guid.Parse("df99c2a8-19ab-4671-9fce-b2f97edc1c8d"), ShowAsFraction = false },
                // asse y
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_asse_y", Valore = Guid.Parse("df99c2a8-19ab-4671-9fce-b2f97edc1c8d"), ShowAsFraction = false },
                // asse z
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_asse_z", Valore = Guid.Parse("df99c2a8-19ab-4671-9fce-b2f97edc1c8d"), ShowAsFraction = false },
                // larghezza ballatoio
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_larghezza_ballatoio", Valore = Guid.Parse("df99c2a8-19ab-4671-9fce-b2f97edc1c8d"), ShowAsFraction = false },
                // larghezza tavola filo parete
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_larghezza_tavola_filo_parete", Valore = Guid.Parse("df99c2a8-19ab-4671-9fce-b2f97edc1c8d"), ShowAsFraction = false },
                // small_profile_height
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_small_profile_height", Valore = Guid.Parse("df99c2a8-19ab-4671-9fce-b2f97edc1c8d"), ShowAsFraction = false },
                // Spessore tavola filo parete
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_spessore_tavola_filo_parete", Valore = Guid.Parse("4cf1d69b-688e-4af6-9f4a-c0d8ad0f9b5f"), ShowAsFraction = false },

                // asse y normalizzata
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_axis_normalized", Valore = Guid.Parse("4cf1d69b-688e-4af6-9f4a-c0d8ad0f9b5f"), ShowAsFraction = false },

                // asse y falsa
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_asse_y_falsa", Valore = Guid.Parse("3cb40d89-fca4-4222-ac24-c66407ce0243"), ShowAsFraction = false },
                // scala da cantina
                new ConfigurazioneUnitaMisuraItem { Chiave = "standard_additional_step_height", Valore = Guid.Parse("3cb40d89-fca4-4222-ac24-c66407ce0243"), ShowAsFraction = false },

                // legno hsc_Semi_Rigid_1
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_hsc_semi_rigid_1", Valore = Guid.Parse("08569b3e-7ea8-414f-a59c-da8bdc60ed46"), ShowAsFraction = false },
                // legno hsc Semi Rigid 2
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_hsc_semi_rigid_2", Valore = Guid.Parse("08569b3e-7ea8-414f-a59c-da8bdc60ed46"), ShowAsFraction = false },
                // legno hsc Rigid
                new ConfigurazioneUnitaMisuraItem { Chiave = "light_profiles_hsc_rigid", Valore = Guid.Parse("08569b3e-7ea8-414f-a59c-da8bdc60ed46"), ShowAsFraction = false },

                // scala da cantina
                new ConfigurazioneUnitaMisuraItem { Chiave = "standard_additional_step_tread_depth", Valore = Guid.Parse("b44cf737-2bd8-42c9-9f15-e7f2bc9eb767"), ShowAsFraction = false },
            };

        /// <summary>
        /// Ultility per calcolare la conversione tra unità di misura
        /// </summary>
        /// <param name="chiave"></param>
        /// <param name="configurazione"></param>
        /// <returns></returns>
        public static UnitaMisura GetUnitConversion(string chiave, List<ConfigurazioneUnitaMisuraItem> configurazione)
        {
            // carico la configurazione unità di misura
            if (configurazione == null)
            {
                // Only a null list falls back to the defaults. An empty list is used as given, so
                // every key then returns null.
                configurazione = UnitaMisuraDefault;
            }

            // Keys are compared exactly and case-sensitively. If a key repeats, the first entry
            // wins.
            var item = configurazione?.FirstOrDefault(k => k.Chiave == chiave);

            if (item == null)
            {
                // An unknown key gives null rather than a fallback unit, so callers must handle
                // null.
                return null;
            }

            // carico la lista di programma
            var retVal = IQuoteContext.UnitaMisuraProgramma?.FirstOrDefault(k => k.Id == item.Valore);

            // Returns null when the configured Id is not in the program unit list, or when that
            // list is null.
            if (retVal == null)
            {
                return null;
            }

            // The display flags come from the configuration entry, not from the stored unit. They
            // are written onto the returned object. The default entries never set
            // UseDecimalNumber, so it stays false for them.
            retVal.ShowAsFraction = item.ShowAsFraction;
            retVal.UseDecimalNumber = item.UseDecimalNumber;

            return retVal;
        }
        #endregion
    }
}
