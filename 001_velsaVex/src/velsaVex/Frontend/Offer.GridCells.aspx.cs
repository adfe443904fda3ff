/*
 * Styles each data cell of the offer grid as DevExpress prepares it. Code cells get a link style
 * and decide whether the row counts as a zona row, which bolds one column and hides others. File
 * and picture cells link to the media viewer only when MediaController reports that the file
 * exists. Two page fields carry state from one cell to the next: currentFolder from ImagePathUrl
 * cells and IsZona from Code cells, each holding until the next such cell. Before the detail grid
 * selects data, the master row key is stored in session.
 */
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {
        // Resource ids of each zone code and of the link format written for it.
        private static readonly int[,] CodeLinkFormats =
        {
            { 921870, 922730 },
            { 921888, 922991 },
            { 921909, 923096 },
            { 921952, 923226 },
            { 922011, 923374 },
            { 922050, 923499 },
            { 922167, 923624 },
            { 922332, 923768 },
            { 922369, 923891 },
            { 922089, 923992 },
            { 922222, 924117 },
            { 922403, 924261 },
            { 922438, 924382 },
            { 922543, 924503 },
            { 922645, 924643 },
            { 922711, 924762 },
            { 921879, 924865 },
            { 922386, 924958 },
            { 922128, 925059 },
            { 922277, 925186 },
            { 922473, 925332 },
            { 922594, 925455 },
            { 922678, 925597 },
            { 922508, 925718 }
        };

        // Resource ids of the columns hidden on zone rows.
        private static readonly int[] HiddenZonaFieldIds =
        {
            925866, 925879, 925917, 925902,
            921721, 921736, 921751,
            921578, 921634, 921663, 921692
        };
      
        /// <summary>
        /// Runs once per data cell and checks the column's field name in a series of separate if
        /// blocks, so one cell can pass through several of them. For example, an empty FilePathUrl
        /// cell is disabled first and then has its image cleared further down.
        /// </summary>
        protected void ASPxGridView1_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
        {
           
            // The folder changes only on a non-empty value, so a null or empty ImagePathUrl leaves
            // an earlier row's folder in place for the file cells that follow.
            if (e.DataColumn.FieldName == "ImagePathUrl")
            {
                if (e.CellValue != null)
                {
                    if (e.CellValue.ToString()!="")
                    {
                        currentFolder = e.CellValue.ToString();
                    }
                }
            }

            if (e.DataColumn.FieldName == "ImageTechnicalsPathUrl")
            {
                if (e.CellValue == null || e.CellValue.ToString() == "")
                {
                    e.Cell.Enabled =false;
                }
            }
            if (e.DataColumn.FieldName == "FilePathUrl")
            {
                if (e.CellValue == null || e.CellValue.ToString() == "")
                {
                    e.Cell.Enabled = false;
                }
            }

            // Compares the code with the resource text of each table entry's first id and stops at
            // the first match. The cell style becomes that entry's format string, with {0} set to
            // the FrontendUrl setting and {1} set to resource 922823. With no match or a null
            // value, the style is left untouched.
            if (e.DataColumn.FieldName == "Code")
            {
                var codeUrl = ConfigurationManager.AppSettings["FrontendUrl"];
                if (e.CellValue != null)
                {
                    var code = e.CellValue.ToString();
                    for (int i = 0; i < CodeLinkFormats.GetLength(0); i++)
                    {
                        if (code == ResourceStrings.StringTable.GetParameterName(CodeLinkFormats[i, 0]))
                        {
                            e.Cell.Style.Value = string.Format(ResourceStrings.StringTable.GetParameterName(CodeLinkFormats[i, 1]), codeUrl, ResourceStrings.StringTable.GetParameterName(922823));
                            break;
                        }
                    }
                }
                // Only the first table entry's code marks a zona row. Any other code, and a null
                // value, clears the flag.
                if (e.CellValue != null && e.CellValue.ToString() == ResourceStrings.StringTable.GetParameterName(921870))
                {
                    IsZona = true;
                }
                else
                {
                    IsZona = false;
                }
            }
            // The flag changes only on Code cells, so it applies to every cell handled after one
            // until the next Code cell is prepared.
            if (IsZona)
            {
                var fieldName = e.DataColumn.FieldName;
                if (fieldName == ResourceStrings.StringTable.GetParameterName(925841))
                {
                    e.Cell.ForeColor = Color.Blue;
                    e.Cell.Font.Bold = true;
                }
                else if (HiddenZonaFieldIds.Any(id => fieldName == ResourceStrings.StringTable.GetParameterName(id)))
                {
                    // The cell is hidden as well as shrunk to a zero font size, so none of its
                    // content is rendered.
                    e.Cell.Font.Size = 0;
                    e.Cell.Visible = false;
                }
            }
            if (e.DataColumn.FieldName == "FilePathUrl")
            {
                if (e.CellValue != null)
                {
                    if (e.CellValue.ToString()== "")
                    {
                        // The cast assumes the cell's first child control is the DevExpress
                        // hyperlink display control. Clearing ImageUrl leaves the empty cell
                        // without an icon.
                        DevExpress.Web.Internal.HyperLinkDisplayControl hlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                        hlDisplayControl.ImageUrl = null;
                    }
                }
                if (e.CellValue != null)
                {
                    if (e.CellValue.ToString() != "")
                    {
                        // With no user name in session, the icon is collapsed to 0px and no
                        // existence check is made.
                        if (Session["UserName"] == null)
                        {
                            DevExpress.Web.Internal.HyperLinkDisplayControl hlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                            hlDisplayControl.ImageHeight = new Unit("0px");
                            hlDisplayControl.ImageWidth = new Unit("0px");
                        }
                        else
                        {
                            // The path is the folder, the user name and the cell value joined by
                            // slashes, with some resource strings replaced. For example, folder
                            // "a", user "u" and value "f.pdf" give "a/u/f.pdf" before the
                            // replacements, and the result is filed under the Technics category.
                            FileInformations infomedia = new FileInformations
                            {
                                FileName = string.Format("{0}/{1}/{2}", currentFolder, Session["UserName"], e.CellValue).Replace(ResourceStrings.StringTable.GetParameterName(921162), ResourceStrings.StringTable.GetParameterName(921170)).Replace(ResourceStrings.StringTable.GetParameterName(921167), ResourceStrings.StringTable.GetParameterName(921170)).Replace(ResourceStrings.StringTable.GetParameterName(921162), ResourceStrings.StringTable.GetParameterName(921170)),
                                FileCategory = FileCategory.Technics
                            };

                            using (var mc = new MediaController())
                            {
                                var resultExists = mc.FileExists(infomedia, null);
                                // For a missing file, the icon is set but sized to 0px. The return
                                // then ends the handler for this cell, so no NavigateUrl is
                                // assigned.
                                if (resultExists == false)
                                {
                                    DevExpress.Web.Internal.HyperLinkDisplayControl hlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                                    hlDisplayControl.ImageUrl = ConfigurationManager.AppSettings["FrontendUrl"] + "images/technics/technical_file.png";
                                    hlDisplayControl.ImageHeight = new Unit("0px");
                                    hlDisplayControl.ImageWidth = new Unit("0px");
                                    return;
                                }

                                // For an existing file, the link opens /MediaImageShow with the
                                // same folder/user/value path. Its replacements map to resource
                                // 921167 instead of 921170, so the link path can differ from the
                                // one checked.
                                DevExpress.Web.Internal.HyperLinkDisplayControl MyhlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                                MyhlDisplayControl.ImageUrl = ConfigurationManager.AppSettings["FrontendUrl"] + "images/technics/technical_file.png";
                                MyhlDisplayControl.NavigateUrl = string.Format("/MediaImageShow?path={0}/{1}/{2}", currentFolder, Session["UserName"], e.CellValue).Replace(ResourceStrings.StringTable.GetParameterName(921162), ResourceStrings.StringTable.GetParameterName(921167)).Replace(ResourceStrings.StringTable.GetParameterName(921170), ResourceStrings.StringTable.GetParameterName(921167)).Replace(ResourceStrings.StringTable.GetParameterName(921173), ResourceStrings.StringTable.GetParameterName(921167));

                            }
                        }
                      
                    }
                }
            }
            // Unlike FilePathUrl, picture links need no user in session, and the path leaves out
            // the user segment.
            if (e.DataColumn.FieldName == "ImageTechnicalsPathUrl")
            {
                if (e.CellValue != null)
                {
                    if (e.CellValue.ToString() == "")
                    {
                        DevExpress.Web.Internal.HyperLinkDisplayControl hlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                        hlDisplayControl.ImageUrl = null;
                    }
                }
                if (e.CellValue != null)
                {
                    if (e.CellValue.ToString() != "")
                    {
                        // No separator is inserted, so folder "a/" and value "p.jpg" give
                        // "a/p.jpg", while folder "a" gives "ap.jpg". The result is checked under
                        // the Pictures category.
                        FileInformations infomedia = new FileInformations
                        {
                            FileName = string.Format("{0}{1}", currentFolder, e.CellValue).Replace(ResourceStrings.StringTable.GetParameterName(921162), ResourceStrings.StringTable.GetParameterName(921170)).Replace(ResourceStrings.StringTable.GetParameterName(921167), ResourceStrings.StringTable.GetParameterName(921170)).Replace(ResourceStrings.StringTable.GetParameterName(921162), ResourceStrings.StringTable.GetParameterName(921170)),
                            FileCategory = FileCategory.Pictures
                        };
                    
                     using (var mc = new MediaController())
                    {
                        var resultExists = mc.FileExists(infomedia, null);
                        // For a missing picture, the placeholder image is sized to 0px and the
                        // handler ends before any link is set.
                        if (resultExists == false)
                        {
                            DevExpress.Web.Internal.HyperLinkDisplayControl hlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                            hlDisplayControl.ImageUrl = ConfigurationManager.AppSettings["FrontendUrl"] + "image_unavailable.jpg";
                            hlDisplayControl.ImageHeight = new Unit("0px");
                            hlDisplayControl.ImageWidth = new Unit("0px");
                            return;
                        }

                        // For an existing picture, the cell shows the placeholder image and links
                        // to /MediaImageShow with the folder and value path.
                        DevExpress.Web.Internal.HyperLinkDisplayControl MyhlDisplayControl = (DevExpress.Web.Internal.HyperLinkDisplayControl)e.Cell.Controls[0];
                        MyhlDisplayControl.ImageUrl = ConfigurationManager.AppSettings["FrontendUrl"] + "image_unavailable.jpg";
                        MyhlDisplayControl.NavigateUrl = string.Format("/MediaImageShow?path={0}{1}", currentFolder, e.CellValue).Replace(ResourceStrings.StringTable.GetParameterName(921162), ResourceStrings.StringTable.GetParameterName(921167)).Replace(ResourceStrings.StringTable.GetParameterName(921170), ResourceStrings.StringTable.GetParameterName(921167)).Replace(ResourceStrings.StringTable.GetParameterName(921173), ResourceStrings.StringTable.GetParameterName(921167));

                    }
                    }
                }
            }
        }


        private string BuildBaseUrl()
        {
            string BaseUri = Request.Url.Scheme
                        + System.Uri.SchemeDelimiter
                        + Request.Url.Host + (!Request.Url.IsDefaultPort
                        ? (":" + Request.Url.Port.ToString())
                        : "");
            return BaseUri;
        }

        /// <summary>
        /// Downloads the whole response body only to see whether the request succeeds. Only a
        /// WebException turns into false, and any other exception reaches the caller.
        /// </summary>
        private static bool UrlIsReachable(string url)
        {
            try
            {
                new WebClient().DownloadData(url.Replace(ResourceStrings.StringTable.GetParameterName(921170), ResourceStrings.StringTable.GetParameterName(921167)));
                return true;
            }
            catch (WebException)
            {
                // If the file was not found, an exception will be thrown.
                return false;
            }
        }


        protected void ASPxGridView2_BeforePerformDataSelect(object sender, EventArgs e)
        {
            // Runs before the detail grid selects its rows and stores its master row's key as a
            // string under IdOffer. The value in session is replaced each time a detail grid
            // loads.
            Session["IdOffer"] = (sender as ASPxGridView).GetMasterRowKeyValue().ToString();
        }

        protected void ASPxGridView1_DetailRowGetButtonVisibility(object sender, ASPxGridViewDetailRowButtonEventArgs e)
        {

        }

        protected void LabelLunghezza_Load(object sender, EventArgs e)
        {

        }

        protected void ASPxGridView1_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
        {
        }
    }
}
