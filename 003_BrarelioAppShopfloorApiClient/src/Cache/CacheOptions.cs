/*
 * Carries two in-memory cache entry settings: a general default and a separate default for master
 * data entries.
 */
using Microsoft.Extensions.Caching.Memory;

namespace Brarelio.App.Shopfloor.Api.Client.Cache
{
    public class CacheOptions
    {
        public MemoryCacheEntryOptions DefaultEntryOptions { get; set; }
        public MemoryCacheEntryOptions DefaultMasterDataEntryOptions { get; set; }
    }
}
