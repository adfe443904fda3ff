namespace velsaVex.DataExchange.KCL.Models
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XUtilPlumbingSteam {
        
        private bool isInletField;
        
        private string sizeField;
        
        private string heightFloorField;
        
        private string heightCounterField;
        
        private string poundsPerHourField;
        
        private string pSIGField;
        
        private string roughInField;

        public bool IsInlet {
            get {
                return this.isInletField;
            }
            set {
                this.isInletField = value;
            }
        }

        public string Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }

        public string HeightFloor {
            get {
                return this.heightFloorField;
            }
            set {
                this.heightFloorField = value;
            }
        }

        public string HeightCounter {
            get {
                return this.heightCounterField;
            }
            set {
                this.heightCounterField = value;
            }
        }

        public string PoundsPerHour {
            get {
                return this.poundsPerHourField;
            }
            set {
                this.poundsPerHourField = value;
            }
        }

        public string PSIG {
            get {
                return this.pSIGField;
            }
            set {
                this.pSIGField = value;
            }
        }

        public string RoughIn {
            get {
                return this.roughInField;
            }
            set {
                this.roughInField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XUtilPlumbingDrain {
        
        private bool isDirectField;
        
        private string sizeField;
        
        private string heightFloorField;
        
        private string heightCounterField;
        
        private string roughInField;

        public bool IsDirect {
            get {
                return this.isDirectField;
            }
            set {
                this.isDirectField = value;
            }
        }

        public string Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }

        public string HeightFloor {
            get {
                return this.heightFloorField;
            }
            set {
                this.heightFloorField = value;
            }
        }

        public string HeightCounter {
            get {
                return this.heightCounterField;
            }
            set {
                this.heightCounterField = value;
            }
        }

        public string RoughIn {
            get {
                return this.roughInField;
            }
            set {
                this.roughInField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XUtilPlumbingWater {
        
        private bool isHotField;
        
        private string sizeField;
        
        private string gallonsPerHourField;
        
        private string heightFloorField;
        
        private string heightCounterField;
        
        private string roughInField;

        public bool IsHot {
            get {
                return this.isHotField;
            }
            set {
                this.isHotField = value;
            }
        }

        public string Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }

        public string GallonsPerHour {
            get {
                return this.gallonsPerHourField;
            }
            set {
                this.gallonsPerHourField = value;
            }
        }

        public string HeightFloor {
            get {
                return this.heightFloorField;
            }
            set {
                this.heightFloorField = value;
            }
        }

        public string HeightCounter {
            get {
                return this.heightCounterField;
            }
            set {
                this.heightCounterField = value;
            }
        }

        public string RoughIn {
            get {
                return this.roughInField;
            }
            set {
                this.roughInField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XUtilElectrical {
        
        private string ampsField;
        
        private string kwField;
        
        private string hpField;
        
        private string voltsField;
        
        private string phaseField;
        
        private string cycleField;
        
        private string directField;
        
        private string plugField;
        
        private string nEMATypeField;
        
        private string heightFloorField;
        
        private string heightCounterField;
        
        private string bTUField;
        
        private string roughInField;

        public string Amps {
            get {
                return this.ampsField;
            }
            set {
                this.ampsField = value;
            }
        }

        public string KW {
            get {
                return this.kwField;
            }
            set {
                this.kwField = value;
            }
        }

        public string HP {
            get {
                return this.hpField;
            }
            set {
                this.hpField = value;
            }
        }

        public string Volts {
            get {
                return this.voltsField;
            }
            set {
                this.voltsField = value;
            }
        }

        public string Phase {
            get {
                return this.phaseField;
            }
            set {
                this.phaseField = value;
            }
        }

        public string Cycle {
            get {
                return this.cycleField;
            }
            set {
                this.cycleField = value;
            }
        }

        public string Direct {
            get {
                return this.directField;
            }
            set {
                this.directField = value;
            }
        }

        public string Plug {
            get {
                return this.plugField;
            }
            set {
                this.plugField = value;
            }
        }

        public string NEMAType {
            get {
                return this.nEMATypeField;
            }
            set {
                this.nEMATypeField = value;
            }
        }

        public string HeightFloor {
            get {
                return this.heightFloorField;
            }
            set {
                this.heightFloorField = value;
            }
        }

        public string HeightCounter {
            get {
                return this.heightCounterField;
            }
            set {
                this.heightCounterField = value;
            }
        }

        public string BTU {
            get {
                return this.bTUField;
            }
            set {
                this.bTUField = value;
            }
        }

        public string RoughIn {
            get {
                return this.roughInField;
            }
            set {
                this.roughInField = value;
            }
        }
    }
}
