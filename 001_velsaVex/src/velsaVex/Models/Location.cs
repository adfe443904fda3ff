/*
 * Plain data holder for a placed item: position, rotation, per-axis scale and min/max bounds, plus
 * optional state, location type, code details, offer-row link, configurator type and CAD file.
 */
using System;
using System.Web;

namespace velsaVex.Models
{
    public class Location
    {
        /// <summary>
        /// Scale starts at 1 on each axis so a new location keeps its size; all other doubles start
        /// at 0.
        /// </summary>
        public Location()
        {
            ScaleX = 1;
            ScaleY = 1;
            ScaleZ = 1;
        }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Rotation { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double ScaleZ { get; set; }
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MinZ { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }
        public double MaxZ { get; set; }
        /// <summary>
        /// Null means no state has been assigned.
        /// </summary>
        public Nullable<Stato> Stato { get; set; }
        public Enums.TipoLocation TipoLocation { get; set; }
        public MCodeDetail MCodeDetail { get; set; }
        public Guid? AllacciamentoRigaOfferta_Id { get; set; }
        public Enums.Configurators ConfiguratorType { get; set; }
        public string FileCAD { get; set; }
    }
}
