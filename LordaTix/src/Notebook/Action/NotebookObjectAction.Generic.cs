using System;
using static Obtavik.DesktopConnector.Common.Message.Result;
using LordaTix.Notebook.Models;
using LordaTix.Common;

namespace LordaTix.Notebook.Action
{
    //The idea with this class is that it acts as a base class for direction to NotebookObject type-specific
    //derived classes.
    public abstract class NotebookObjectAction<T> : NotebookObjectAction where T : NotebookObject
    {
        #region Properties

        protected T NotebookObject { get; set; }

        #endregion Properties

        /// <summary>
        /// NB: This exists to expose a method for the Factory to get at, since the factory is not of the
        /// same data type as the derived NotebookObjectAction (T).  The factory has no way to know 
        /// what the data type is of the consumer.
        /// </summary>
        /// <returns></returns>
        public override NotebookObject GetNotebookObject()
        {
            return NotebookObject;
        }

        /// <summary>
        /// Creates a NotebookObjectAction based on the concrete type of the NotebookObject-Derived
        /// object supplied.
        /// </summary>
        public static NotebookObjectAction CreateAction(NotebookObject notebookObject)
        {
            if (notebookObject == null)
            {
                throw new ArgumentNullException("No NotebookObject provided");
            }

            NotebookObjectAction action;
            if (notebookObject is NotebookData) //T is NotebookData
            {
                var notebookData = notebookObject as NotebookData;
                switch (notebookData.datatypeid)
                {
                    case 10:
                        action = new ChemicalSketchAction() {NotebookObject = notebookData};
                        break;

                    default:
                        throw new NotImplementedException("NotebookDataAction is not implemented for data type: " +
                            notebookData.datatypeid);
                }
            }
            else if (notebookObject is NotebookSection) //T is NotebookSection
            {
                var notebookSection = notebookObject as NotebookSection;
                switch (notebookSection.sectiontypeid)
                {
                    case 37:
                        action = new WordAction() { NotebookObject = notebookSection };
                        break;

                    case 10:
                        action = new ExcelAction() { NotebookObject = notebookSection };
                        break;

                    default:
                        throw new NotImplementedException("NotebookSectionAction is not implemented for section type: " +
                            notebookSection.sectiontypeid);
                }
            }
            else
            {
                throw new NotImplementedException("Cannot create Action for NotebookObject of type: " +
                    notebookObject.GetType().FullName);
            }

            return action;
        }
    }
}
