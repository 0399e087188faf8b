using System.Data;
using System.ComponentModel;

namespace Pelrizo.ElnAPI.DbUtil
{
    /// <summary>
    /// Parameter properties for <see cref="System.Data.Common.DbParameter"/>
    /// </summary>
    public class DbParameterProperties
    {
        /// <summary>
        /// Gets or sets the db parameter type
        /// </summary>
        [DefaultValue(DbParameterTypes.String)]
        public DbParameterTypes DbParameterType { get; set; }

        /// <summary>
        /// Gets or sets the parameter name
        /// </summary>
        [DefaultValue("")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parameter direction
        /// </summary>
        [DefaultValue(ParameterDirection.Input)]
        public ParameterDirection Direction { get; set; }

        /// <summary>
        /// Gets or sets the size of the parameter value. Specify -1 to use the default value of the driver
        /// </summary>
        [DefaultValue(-1)]
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        [DefaultValue(null)]
        public object Value { get; set; }
    }
}
