/*
 * Models one section of a notebook document received from a REST interface, and lets callers load
 * and save its data through named hypermedia links. Both async methods find their link with
 * GetLink. GetSectionDataAsync follows "sectiondata" with the stored AccessToken and returns the
 * deserialized NotebookData entries. SaveAsync sends this object's JSON through "edit" with a
 * token passed in by the caller. Loading reports failure by throwing, while saving reports it in a
 * NotebookRestResult.
 */
using System;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Communication;
using Newtonsoft.Json;

namespace LordaTix.Notebook.Models
{
    public class NotebookSection : NotebookObject
    {
        //Note PropertyName attributes not needed - the Newtonsoft Json deserializer currently translates these to lowercase
        // from the supplied value, per the Notebook Restful Interface
        public string title { get; set; }
        public int indexindocument { get; set; }
        /// <summary>
        /// These nullable flags stay null when the JSON leaves them out.
        /// </summary>
        public bool? Isfixed { get; set; }
        public bool? Ismandatory { get; set; }
        public bool? Isreadonly { get; set; }
        public int documentid { get; set; }
        public int sectiontypeid { get; set; }
        public DateTime created { get; set; }
        public DateTime lastedited { get; set; }

        // NotebookSection Data
        public NotebookData[] sectiondata { get; set; }

        /// <summary>
        /// This helper gets the section id
        /// </summary>
        /// <returns></returns>
        public override int GetSectionId()
        {
            // A section is identified by the id it inherits, so that id doubles as the section id.
            return this.id;
        }

        /// <summary>
        /// This helper gets the notebook id pointed to by this section.
        /// </summary>
        /// <returns></returns>
        public override int GetDocumentId()
        { 
            return this.documentid;
        }

        /// <summary>
        /// Gets the primary section data.
        /// </summary>
        /// <returns></returns>
        public async Task<NotebookData[]> GetSectionDataAsync()
        {
            string message = null;
            var link = GetLink("sectiondata");
            // A missing link throws at once, before any request is made.
            if (link == null)
            {
                message = "No HATEOAS link for sectiondata of Notebook Section: " + id;
                throw new Exception(message);
            }

            // JsonSerializationException must be caught before the general handler. Both handlers
            // log the cause and throw a new Exception whose message names only the section id, so
            // the inner error text reaches the trace log but not the caller.
            try
            {
                var data = await link.GetDataAsync<NotebookData[]>(this.AccessToken, false);
                System.Diagnostics.Trace.WriteLine("Successfully got sectiondata for Notebook Section: " + id, "VERBOSE");
                return data;
            }
            catch (JsonSerializationException ex)
            {
                message = "Failed to deserialize sectiondata for Notebook Section: " + id;
                System.Diagnostics.Trace.WriteLine(message + ": " + ex.Message, "ERROR");
                throw new Exception(message);
            }
            catch (Exception ex)
            {
                message = "Failed to get sectiondata for Notebook Section: " + id;
                System.Diagnostics.Trace.WriteLine(message + ": " + ex.Message, "ERROR");
                throw new Exception(message);
            }
        }

        public override async Task<NotebookRestResult> SaveAsync(string accessToken)
        {
            var link = GetLink("edit");
            if (link == null)
            {
                // A missing edit link is returned as a failed result rather than thrown, so
                // callers of SaveAsync must check Success.
                var result1 = new NotebookRestResult
                {
                    Success = false,
                    ErrorMessage = "No HATEOAS link \"edit\" for Notebook Section: " + id
                };
                return result1;
            }

            // overwriteSectionData=true is added only when the section carries at least one data
            // entry. A null or empty array saves the section fields without that parameter.
            if (sectiondata != null && sectiondata.Length > 0) 
            {
                link.AddUrlParameter("overwriteSectionData", "true");
            }

            // This uses the caller's accessToken, not the stored AccessToken that
            // GetSectionDataAsync reads with.
            var result = await link.ExecuteAsync(accessToken, GetJson(), "application/json");
            if (result.Success)
            {
                System.Diagnostics.Trace.WriteLine("Successfully saved Notebook Section: " + id, "VERBOSE");
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Failed to save Notebook Section: " + id + ": " + result.ToLogMessage(), "ERROR");
            }

            // The returned result carries the link's method, and error text only on failure.
            var r = new NotebookRestResult
            {
                Method = link.method,
                Success = result.Success,
                ErrorMessage = result.Success 
                    ? null 
                    : result.ToErrorMessage()
            };
            return r;
        }
    }
}
