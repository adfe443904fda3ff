using System.Drawing;

namespace velsaVex.Controllers
{
    public partial class MediaController
    {
        /// <summary>
        /// The library picture of a source image, as the brand pipelines save it. It is the image
        /// LoadThumbnail gives: ConvertImageIfChanged compares a library picture with
        /// LoadThumbnail of its source, so both must give the same image.
        /// </summary>
        public static Image ResizeImage(string fileName) => LoadThumbnail(fileName);
    }
}
