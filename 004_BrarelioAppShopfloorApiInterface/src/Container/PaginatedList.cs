using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary> 
    /// A paginated list.
    /// </summary>
    /// <typeparam name="T">Type of the list elements.</typeparam>
    public class PaginatedList<T> : PaginatedList
    {
        /// <summary>
        /// Gets and sets the content itself.
        /// </summary>
        [Required(ErrorMessage = "Element \"content\" is required")]
        [JsonProperty(PropertyName = "content")]
        public List<T> Content { get; set; }
    }

    /// <summary>
    /// A paginated list.
    /// </summary>
    public abstract class PaginatedList
    {
        /// <summary>
        /// Gets and sets the current page in the list.
        /// </summary>
        [Required(ErrorMessage = "Element \"page\" is required")]
        [JsonProperty(PropertyName = "page")]
        public int Page { get; set; }

        /// <summary>
        /// Gets and sets how many element are displayed per page.
        /// </summary>
        [Required(ErrorMessage = "Element \"size\" is required")]
        [JsonProperty(PropertyName = "size")]
        public int Size { get; set; }

        /// <summary>
        /// Gets and sets the total amount of elements.
        /// </summary>
        [Required(ErrorMessage = "Element \"count\" is required")]
        [JsonProperty(PropertyName = "count")]
        public int Count { get; set; }
    }
}
