using System.ComponentModel.DataAnnotations;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.Common.Api.Interface;
namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// This enum indicates what to do with the data
    /// </summary>
    public enum DataStatusType
    {
        /// <summary>
        /// Created data
        /// </summary>
        Created,

        /// <summary>
        /// Updated data
        /// </summary>
        Updated,

        /// <summary>
        /// Deleted data
        /// </summary>
        Deleted
    }
}
