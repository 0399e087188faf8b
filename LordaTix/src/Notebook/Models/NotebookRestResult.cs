namespace LordaTix.Notebook.Models
{
    public class NotebookRestResult
    {
        #region Properties

        public string Method
        {
            get;
            set;
        }

        public bool Success
        {
            get;
            set;
        }

        public NotebookObject NotebookObject
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            set;
        }
       
        #endregion
    }
}
