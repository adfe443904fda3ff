// Stand-in for the DevExpress reporting library (DevExpress.Drawing, DevExpress.Utils, DevExpress.Xpo,
// DevExpress.DataAccess): only the members velsaVex calls, written from its callers.
using System;
using System.ComponentModel;

namespace DevExpress.Drawing
{
    [Flags]
    public enum DXFontStyle { Regular = 0, Bold = 1, Italic = 2 }

    public enum DXGraphicsUnit { Point = 3 }

    public class DXFontAdditionalProperty
    {
        public DXFontAdditionalProperty(string name, object value) { }
    }

    /// <summary>A font description; converts to System.Drawing.Font for text measuring.</summary>
    public class DXFont
    {
        public DXFont(string name, float size, DXFontStyle style = DXFontStyle.Regular, DXGraphicsUnit unit = DXGraphicsUnit.Point, DXFontAdditionalProperty[] properties = null)
        {
            Name = name; Size = size; Style = style;
        }
        public string Name { get; }
        public float Size { get; }
        public DXFontStyle Style { get; }
        public bool Bold => (Style & DXFontStyle.Bold) != 0;
        /// <summary>Line spacing in pixels at 96 dpi.</summary>
        public int Height => (int)Math.Ceiling(Size * 96 / 72 * 1.15f);

        public static implicit operator DXFont(System.Drawing.Font font)
            => font == null ? null : new DXFont(font.Name, font.SizeInPoints, (DXFontStyle)(int)font.Style);

        public static implicit operator System.Drawing.Font(DXFont font)
            => new System.Drawing.Font(font.Name, font.Size, (System.Drawing.FontStyle)(int)font.Style, System.Drawing.GraphicsUnit.Point);
    }

    public class DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }
}

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind { Letter = 1, A3 = 8, A4 = 9 }
}

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>Types a stored layout may name; LoadLayout creates only controls of this library or of these types.</summary>
    public static class DeserializationSettings
    {
        internal static readonly System.Collections.Generic.HashSet<Type> Trusted = new System.Collections.Generic.HashSet<Type>();
        public static void RegisterTrustedClass(Type type) { lock (Trusted) Trusted.Add(type); }
    }
}

namespace DevExpress.Xpo
{
    public class XPPageSelector : Component
    {
        public XPPageSelector(IContainer container) { container?.Add(this); }
    }
}

namespace DevExpress.DataAccess.ObjectBinding
{
    /// <summary>Names the type of the rows a report is designed for; it holds no rows itself.</summary>
    public class ObjectDataSource : Component, ISupportInitialize, System.Collections.IEnumerable
    {
        public ObjectDataSource(IContainer container) { container?.Add(this); }
        public object DataSource { get; set; }
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        public System.Collections.IEnumerator GetEnumerator() { yield break; }
    }
}
