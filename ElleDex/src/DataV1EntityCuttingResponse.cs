namespace Seltezo.Utilities.Web
{
    /// <summary>
    /// The version-1 envelope of a cutting response: the payload travels under "data".
    /// </summary>
    public class DataV1EntityCuttingResponse<T>
    {
        public DataV1EntityCuttingResponse(T data)
        {
            this.data = data;
        }

        public T data { get; set; }
    }
}
