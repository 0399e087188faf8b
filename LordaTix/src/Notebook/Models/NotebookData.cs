using LordaTix.Common;
using Obtavik.DesktopConnector.Common.Communication;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace LordaTix.Notebook.Models
{
    public class NotebookData : LordaTix.Notebook.Models.NotebookObject
    {

        #region Fields

        public int sectionid { get; set; }

        public int datatypeid { get; set; }

        public Format[] Formats;
        #endregion


        public class Format
        {
            /// <summary>
            /// Gets or sets the mimetype.
            /// </summary>
            /// <value>
            /// The mimetype.
            /// </value>
            public string Mimetype { get; set; }

            /// <summary>
            /// Gets or sets the content.
            /// </summary>
            /// <value>
            /// The content.
            /// </value>
            public string Content { get; set; }
        }

        public override Int32 GetSectionId()
        {
            return this.sectionid;
        }

        public override Int32 GetDocumentId()
        {
            return -1;
        }

        #region Methods

        public String GetFormatContent(String[] mimeTypes, String defaultValue)
        {
            string mimeTypeFound;
            return this.GetFormatContent(mimeTypes, defaultValue, out mimeTypeFound);
        }

        /// <summary>
        /// Get the format content requested by the mimeType.  If pass in an array of mimeTypes they will be 
        /// search for in order. The first formatFound will be associated with the format which is the 
        /// string of the mime type found. The format will be returned if found.  If not the defaultValue
        /// string will be returned.
        /// </summary>
        /// <param name="mimeTypes">mime types that we are looking for at this time text/plain, text/html etc.</param>
        /// <param name="defaultValue">If we don't find any of the mimetypes passed in this value will be returned</param>
        /// <param name="mimeTypeFound">Format that was found returned by reference or null if neither type was found</param>
        /// <returns></returns>
        public String GetFormatContent(String[] mimeTypes, String defaultValue, out String mimeTypeFound)
        {
            mimeTypeFound = null;

            if (mimeTypes != null && this.Formats != null)
            {
                foreach (String mimeType in mimeTypes)
                {
                    var format = this.Formats.FirstOrDefault(x => mimeType == x.Mimetype);
                    if (format != null)
                    {
                        mimeTypeFound = mimeType;
                        return format.Content;
                    } 
                }
            }

            return defaultValue;
        }

        public async override Task<NotebookRestResult> SaveAsync(string accessToken)
        {
            NotebookObject.HATEOASLink link = this.GetLink(Common.Constants.LINK_TITLE_EDIT) ?? this.GetLink(Common.Constants.LINK_TITLE_SELF);
            if (link == null)
            {
                string message = "No HATEOAS link \"" + Common.Constants.LINK_TITLE_EDIT + "\" or \"" + Common.Constants.LINK_TITLE_SELF + "\" for Notebook Data: " + this.id;
                return (new NotebookRestResult { Method = null, Success = false, ErrorMessage = message });
            }

            if (link.title == Common.Constants.LINK_TITLE_SELF)
            {
                link.method = Common.Constants.PUT;
            }

            RestResult<String> result = await link.ExecuteAsync(accessToken, this.GetJson(), Common.Constants.CONTENT_TYPE_JSON);

            if (result.Success)
            {
                System.Diagnostics.Trace.WriteLine("Successfully saved Notebook Data: " + this.id, "VERBOSE");
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Failed to save Notebook Data: " + this.id + ": " + result.ToLogMessage(), "ERROR");
            }

            return (new NotebookRestResult { Method = link.method, Success = result.Success, ErrorMessage = (result.Success ? null : result.ToErrorMessage()) });
        }
        #endregion
    }
}
