/*
 * A portion of a partial controller class that holds fixed text labels for item, block,
 * accessory-link, connection, navigation, price-list and price fields, two lookup tables keyed by
 * category strings, and private string helpers. The helpers read no fields and keep no state. Each
 * works only on its arguments and returns a new string or array, so they can be called in any
 * order. NormalizeItemCode cuts a code down to its leading segment. SplitCodeAndValue breaks a
 * slash-separated list of space-separated pairs into joined code and description parts, and the
 * two Clean methods strip a "Hoods" prefix.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange.Ixmelix
{
    public partial class IxmelixDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Several labels share a value across groups. "Item Code" is used by
        /// ArticoloBlocco_ItemCode, ArticoloAllacciamento_RifArticolo and Prezzolistino_ItemCode,
        /// and "Max. gas rated power" by both Articolo_KwGas and ArticoloAllacciamento_GasPower, so
        /// a value alone cannot tell those groups apart.
        /// </summary>
        public const string Articolo_Codice = "Code";
        public const string Articolo_Modello = "Name_EN";
        public const string Articolo_CodPnc = "PNC Code";
        public const string Articolo_Peso = "Net Weight";
        public const string Articolo_Volume = "Volume";
        public const string Articolo_VolumeImballo = "Package Volume";
        public const string Articolo_Larghezza = "Width";
        public const string Articolo_Altezza = "Height";
        public const string Articolo_Profondita = "Depth";
        public const string Articolo_KwGas = "Max. gas rated power";
        public const string Articolo_KwElettrico = "Electrical Power";
        public const string Articolo_KwVapore = "Steam Power";
        public const string Articolo_KwRefrigerante = "Refrigerant Power";
        public const string Articolo_PesoImballo = "Package Weight";
        public const string Articolo_LarghezzaImballo = "Package Width";
        public const string Articolo_AltezzaImballo = "Package Height";
        public const string Articolo_ProfonditaImballo = "Package Depth";
        public const string Articolo_Fornitore = "Supplier";
        public const string Articolo_Filephoto = "Image";
        public const string Articolo_Filedwg = "DWG";
        public const string Articolo_FileRfa = "Rfa";
        public const string Articolo_FileFamilyType = "Family Type";
        public const string Articolo_ItemSubtype = "Item Subtype";
        public const string Articolo_OutOfProduction = "Out of production";
        public const string Articolo_ReplacedBy = "Replaced By";

        public const string ArticoloBlocco_ItemCode = "Item Code";
        public const string ArticoloBlocco_Filedwg = "Filedwg";
        public const string ArticoloBlocco_FileRfa = "FileRfa";
        /// <summary>
        /// Shares its value with Articolo_FileFamilyType, while the two block file labels above
        /// differ from their Articolo counterparts ("Filedwg" versus "DWG", "FileRfa" versus
        /// "Rfa").
        /// </summary>
        public const string ArticoloBlocco_FileFamilyType = "Family Type";

        public const string ArticoloLegameAccessorio_RifArticolo = "Oven";
        public const string ArticoloLegameAccessorio_RifAccessorio = "Accessories";
        public const string ArticoloLegameAccessorio_Quantita = "Default Quantity";
        public const string ArticoloLegameAccessorio_DeltaX ="Delta X";
        public const string ArticoloLegameAccessorio_DeltaY = "Delta Y";
        public const string ArticoloLegameAccessorio_DeltaZ = "Delta Z";
        public const string ArticoloLegameAccessorio_Rotation = "Rotation";
        public const string ArticoloLegameAccessorio_Base = "Base";
        public const string ArticoloLegameAccessorio_Type = "Type";

        public const string ArticoloAllacciamento_RifArticolo = "Item Code";
        public const string ArticoloAllacciamento_CodiceAllacciamento = "Connection Code";
        public const string ArticoloAllacciamento_Annotations = "Annotations";
        public const string ArticoloAllacciamento_Consumption = "Consumption";
        public const string ArticoloAllacciamento_Diameter = "Diameter";
        public const string ArticoloAllacciamento_ElectricalCurrent = "Electrical_Current";
        public const string ArticoloAllacciamento_Family = "Family";
        public const string ArticoloAllacciamento_Flow = "Flow";
        public const string ArticoloAllacciamento_Frequency = "Frequency";
        public const string ArticoloAllacciamento_Heavy = "Heavy";
        public const string ArticoloAllacciamento_Height = "Height";
        public const string ArticoloAllacciamento_MaxPressure = "Max_Pressure";
        public const string ArticoloAllacciamento_MinimumPressure = "Minimum_Pressure";
        public const string ArticoloAllacciamento_NominalPressure = "Nominal_Pressure";
        public const string ArticoloAllacciamento_Phase = "Phase";
        public const string ArticoloAllacciamento_ElectricalPower = "Electrical power";
        public const string ArticoloAllacciamento_GasPower = "Max. gas rated power";
        public const string ArticoloAllacciamento_PressureLoss = "Pressure_Loss";
        public const string ArticoloAllacciamento_RatedPressure = "Rated_Pressure";
        public const string ArticoloAllacciamento_Temperature = "Temperature";
        public const string ArticoloAllacciamento_Type = "Type";
        public const string ArticoloAllacciamento_Voltage = "Voltage";

        public const string NavigazioneDescrizione_Lev1 = "Famiglia1";
        public const string NavigazioneDescrizione_Lev2 = "Famiglia2";
        public const string NavigazioneDescrizione_Lev3 = "Famiglia3";

        public const string Listino_Descrizione = "Description";
        public const string Listino_Type = "Type";
        public const string Listino_ExpireDate = "Expire date";
        public const string Listino_Currency = "currency";
        public const string Listino_Class = "Class";

        public const string Prezzolistino_PriceListDescription = "Price List Description";
        public const string Prezzolistino_ItemCode = "Item Code";
        public const string Prezzolistino_Price = "Price";

        /// <summary>
        /// Each row pairs a list of alternative category keys (Item1) with three descriptive texts.
        /// The gas row accepts "C - Gas" as well as the ENUM_ALLACCIAMENTO_CATEGORIA_GAS and
        /// ENUM_GAS keys that also appear in listinoSources, and the water row accepts three water
        /// variants.
        /// </summary>
        private List<Tuple<List<string>, string, string, string>> ArticleColumnMappings = new List<Tuple<List<string>, string, string, string>>
        {
            new Tuple<List<string>, string, string, string>(new List<string> { "C - Gas", "ENUM_ALLACCIAMENTO_CATEGORIA_GAS", "ENUM_GAS"}, "GAS (Front - Connection of gas oven - external installation - VERTICAL)", "GAS (Right side - Connection of gas oven - external installation - HORIZONTAL)", "GAS (Connection of gas device)"),
            new Tuple<List<string>, string, string, string>(new List<string> { "E - Electric" }, "ELECTRICITY (Front - Electric connection cabinet)", "ELECTRICITY (Right side - Electric connection of electric cabinet - HORIZONTAL)" ,"ELECTRICITY (Electric connection of the device)"),
            new Tuple<List<string>, string, string, string>(new List<string> { "A - Refrigerated" }, "CLIMATING INPUT (Rear - Refrigerant line racks - VERTICAL)", "REFRIGERATER OUTPUT (Left - Refrigerant line racks - VERTICAL)", "CLIMATING (Connection of the refrigerant unit)"),
            new Tuple<List<string>, string, string, string>(new List<string> { "V - Steam" }, "STEAM (Rear - Steam connection of steam cabinet)", "STEAM (Top - Steam connection of steam cabinet)", "STEAM (Connection of the steam device)"),
            new Tuple<List<string>, string, string, string>(new List<string> { "W - Water", "W - Hot water", "W - Hydraulic power" }, "WATER (Rear - Water connection of cold water cabinet)", "WATER (Top - Water Connection of Water Cabinet)", "WATERE (Connection of the hydraulic unit")
        };
        /// <summary>
        /// Pairs a key with a label, but keys are not unique. ENUM_ALLACCIAMENTO_CATEGORIA_GAS maps
        /// to both the gas power label and "Group", and ENUM_CONTROCORRENTE_QUALITA to two labels,
        /// so a lookup by key can meet more than one entry.
        /// </summary>
        private List<Tuple<string, string>> listinoSources = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("ENUM_ALLACCIAMENTO_CATEGORIA_GAS", ArticoloAllacciamento_GasPower),
            new Tuple<string, string>("ENUM_ELETTRICO", ArticoloAllacciamento_ElectricalPower),
            new Tuple<string, string>("ENUM_FREQUENZA", ArticoloAllacciamento_Frequency),
            new Tuple<string, string>("ENUM_FAMIGLIA", "Family"),
            new Tuple<string, string>("ENUM_ALLACCIAMENTO_CATEGORIA_GAS", "Group"),
            new Tuple<string, string>("ENUM_GAS", "Gas type"),
            new Tuple<string, string>("ENUM_TIPO_ACQUA", "Type of water"),
            new Tuple<string, string>("ENUM_POSIZIONE", "Position"),
            new Tuple<string, string>("ENUM_CLASSE_PRESSIONE", "Pressure class"),
            new Tuple<string, string>("ENUM_ALLACCIAMENTO_STATO", "State"),
            new Tuple<string, string>("ENUM_NOMINALE_PRESSIONE", "Nominal pressure"),
            new Tuple<string, string>("ENUM_PESANTE", "Heavy"),
            new Tuple<string, string>("ENUM_TIPO_TUBO", "Pipe type"),
            new Tuple<string, string>("ENUM_FASE", "Phase"),
            new Tuple<string, string>("ENUM_CLASSE_ENERGIA", "Energy class"),
            new Tuple<string, string>("ENUM_ACQUA_DURA", "hard water"),
            new Tuple<string, string>("ENUM_TEMPERATURA", "Temperature"),
            new Tuple<string, string>("ENUM_CONTROCORRENTE_QUALITA", "Age quality"),
            new Tuple<string, string>("ENUM_CONTROCORRENTE_QUALITA", "Quality")
        };

        /// <summary>
        /// Keeps only the text before the first "(", then before the first "/", then before the
        /// first "-", in that order, and then drops every "*STP" and any trailing spaces. For
        /// example, "AB12-X/2 (old)" becomes "AB12-X/2 ", then "AB12-X", then "AB12". Leading
        /// spaces stay, and an empty string returns empty.
        /// </summary>
        private string NormalizeItemCode(string itemCode)
        {
            if (itemCode == null) return null;
            string res = itemCode;
            if (res.Contains("(")) res = res.Split('(')[0];
            if (res.Contains("/")) res = res.Split('/')[0];
            if (res.Contains("-")) res = res.Split('-')[0];
            // "*STP" is removed only after the cuts, so "X100*STP (v2)" gives "X100*STP " and then
            // "X100".
            res = res.Replace("*STP","").TrimEnd(' ');
            return res;
        }

        /// <summary>
        /// Returns an array of joined codes, joined descriptions, an always-empty third value and
        /// the cleaned connectionCode. Each slash piece is split on spaces by position: token 0
        /// with "R-" removed is the code, token 1 is the description, and any further tokens are
        /// ignored. For example, "R-10 A/R-20 B" gives "10/20" and "A/B".
        /// </summary>
        private string[] SplitCodeAndValue(string code, string connectionCode)
        {
            try
            {
                string[] codeArray = null;

                if (code.Contains("/"))
                    codeArray = code.Split('/');
                else
                    codeArray = new string[] { code };

                string res = "";
                string des = "";
                string extraValue = "";
                int count = 0;
                foreach (string c in codeArray)
                {
                    // Because tokens are taken by position, a space straight after "/" makes token
                    // 0 empty, so " R-20 B" adds "" to the codes and "R-20" to the descriptions. A
                    // piece with no space has no token 1 and throws, which ends in null from the
                    // catch.
                    string[] resultSplit = c.Split(' ');
                    // Replace removes every "R-", not just a leading one, so "AR-1" becomes "A1".
                    string parteDestra = resultSplit[0].Replace("R-", "");
                    if (count == 0) res = parteDestra; else res += "/" + parteDestra.Trim(' ');
                    string parteSinistra = resultSplit[1].Trim(' ');
                    if (count == 0) des = parteSinistra; else des += "/" + parteSinistra.Trim(' ');
                    count++;

                }
                // Removes every "(H)" anywhere in the connection code and trims both ends. It runs
                // only after the loop has succeeded, and a null connectionCode throws here.
                connectionCode = connectionCode.Replace("(H)", "").Trim();
                return new string[] { res, des, extraValue, connectionCode };
            }
            catch (Exception)
            {
                // Any exception, whether from a null code or connectionCode or from a piece
                // without a space, becomes a null result, so callers get either all four values or
                // null.
                return null;
            }
        }

        /// <summary>
        /// Removes every "Hoods -" without the following space and trims only the end. So "Hoods -
        /// Wall" becomes " Wall" with its leading space kept, and null passes through.
        /// </summary>
        private string CleanFieldValue(string place)
        {
            if (place == null) return null;
            return place.Replace("Hoods -", "").TrimEnd(' ');
        }
        /// <summary>
        /// Unlike CleanFieldValue, this removes "Hoods - " including the space, so "Hoods - Wall"
        /// becomes "Wall". "Hoods -Wall" is left unchanged apart from trailing spaces.
        /// </summary>
        private string CleanHeaderValue(string place)
        {
            if (place == null) return null;
            return place.Replace("Hoods - ", "").TrimEnd(' ');
        }
    }
}
