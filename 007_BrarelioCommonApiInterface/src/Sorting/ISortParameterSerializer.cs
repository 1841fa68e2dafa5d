/*
 * Converts between an array of sort parameters and its string form, with fallback defaults.
 */
namespace Brarelio.Common.Api.Interface.Sorting {
    public interface ISortParameterSerializer {
        string Serialize (SortParameter[] sortParameters);
        SortParameter[] Deserialize (string value, params SortParameter[] defaultValue);
    }
}
