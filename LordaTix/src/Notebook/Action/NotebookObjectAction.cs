using System;
using System.IO;
using static Obtavik.DesktopConnector.Common.Message.Result;
using LordaTix.Notebook.Models;
using LordaTix.Common;

namespace LordaTix.Notebook.Action
{
    /// <summary>
    /// The NotebookObjectAction represents an action to be taken a on a NotebookObject.
    /// </summary>
    public abstract class NotebookObjectAction
    {
        #region Properties
        private Action<NotebookObjectAction> Callback { get; set; }
        public ActionParams ActionParams { get; protected set; }
        public ResultStatus ResultStatus { get; protected set; }
        public string Message { get; protected set; }

        /// <summary>
        /// Override in derived class.  If not overridden, the base class will return false.
        /// The NotebookObjectActionHandler uses this to determine if it should upload the
        /// document to the server for storage.
        /// </summary>
        public virtual bool MaxFileSizeExceeded
        {
            get { return false; }
        }

        /// <summary>
        /// Override in derived class.  If not overridden, the base class will return -1.
        /// </summary>
        public virtual int MaxFileSize
        {
            get { return -1; }
        }

        #endregion Properties

        #region Ctor

        protected NotebookObjectAction()
        {
            ResultStatus = ResultStatus.Unknown;
        }
        #endregion Ctor

        #region Abstract

        /// <summary>
        /// Performs the desired action on the supplied NotebookObject 
        /// </summary>
        public abstract void Run();

        /// <summary>
        /// Gets the NotebookObject associated with this Action
        /// </summary>
        /// <returns></returns>
        public abstract NotebookObject GetNotebookObject();

        /// <summary>
        /// Gets the binary output (if any.) of the handled NotebookObject 
        /// </summary>
        /// <returns>The output data as a byte[].</returns>
        public abstract byte[] GetOutputFileData();
        
        /// <summary>
        /// The filename that should be associateed with the data that is returned from
        /// a call to GetOutputFileData()
        /// </summary>
        /// <returns></returns>
        public abstract string GetSuggestedFilename();

        /// <summary>
        /// The description of the object being edited. Used for dialog title bars and such.
        /// </summary>
        public abstract string ObjectDesctiption { get; }

        /// <summary>
        /// The filter to use when attempting to save Output data to disk.
        /// </summary>
        /// <returns></returns>
        public abstract string GetFileFilter();
        #endregion Abstract

        #region De-sert Helper Methods

        /// <summary>
        /// Creates a file in a temporary folder on the file system and writes the provided
        /// bytes into the information
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileData"></param>
        /// <returns></returns>
        protected static string CreateTempFile(string fileName, byte[] fileData)
        {
            return FileHelper.CreateFile(GetTempFolderPath(), fileName, fileData);
        }

        /// <summary>
        /// Creates a file in a temporary folder on the file system from a base64 encoded byte[]
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="base64data"></param>
        /// <returns></returns>
        protected static string CreateTempFileFromBase64(string fileName, string base64data)
        {
            return FileHelper.CreateFileFromBase64(GetTempFolderPath(), fileName, base64data);
        }
        /// <summary>
        /// Gets a randomly generated path to a folder that is locted in 
        /// the temp LordaTix folder.  
        /// </summary>
        /// <returns></returns>
        public static string GetTempFolderPath()
        {
            string folder = Path.Combine(ActionBase.BASETEMPPATH, Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Executes the callback function, if it is set
        /// </summary>
        protected void ExecuteCallback()
        {
            if (this.Callback != null)
            {
                this.Callback(this);
            }
        }
        #endregion De-sert Helper Methods

        #region This is the factory we are using to create NotebookObjectAction-derived objects,
        //without regard for which type was requested. Neither the consumer data type nor the Action
        //data type will be known when this code is called from NotebookObjectActionHandler.
        public static class Factory
        {
            public static NotebookObjectAction CreateAction(NotebookObject notebookObject, ActionParams actionParams, Action<NotebookObjectAction> callback)
            {
                if (notebookObject == null)
                {
                    throw new ArgumentNullException("No NotebookObject provided");
                }

                NotebookObjectAction action = null;

                //Specify the type of NotebookObject to create based on the type of the NotebookObject provided.
                if (notebookObject is NotebookData)
                {
                    action = NotebookObjectAction<NotebookData>.CreateAction(notebookObject);
                }
                else if (notebookObject is NotebookSection)
                {
                    action = NotebookObjectAction<NotebookSection>.CreateAction(notebookObject);
                }

                //If something happens and no NotebookObjectAction is created, this exception should be thrown.
                if (action == null)
                {
                    throw new NotImplementedException("Cannot create Action for NotebookObject of type: " +
                        notebookObject.GetType().FullName);
                }

                action.ActionParams = actionParams;
                action.Callback = callback;
                return action;
            }
        }
        #endregion
    }
}
