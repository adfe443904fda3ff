namespace velsaVex.Models {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DishWashingLine {

        private string nameField;
        private bool placeAccessoriesRelativeField;
        private bool placeAccessoriesRelativeFieldSpecified = false;
        private System.Collections.Generic.List<Detail> detailsField;

        public DishWashingLine() {
        }

        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        public bool PlaceAccessoriesRelative {
            get {
                return this.placeAccessoriesRelativeField;
            }
            set {
                this.placeAccessoriesRelativeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlaceAccessoriesRelativeSpecified {
            get {
                return this.placeAccessoriesRelativeFieldSpecified;
            }
            set {
                this.placeAccessoriesRelativeFieldSpecified = value;
            }
        }

        public System.Collections.Generic.List<Detail> Details {
            get {
                return this.detailsField;
            }
            set {
                this.detailsField = value;
            }
        }
    }
}
