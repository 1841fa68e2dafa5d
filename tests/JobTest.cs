using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Shopfloor.Tests
{
    /// <summary>
    /// A job test's server stand-in on the sample site and the phone's data folder.
    /// </summary>
    public abstract class JobTest : IDisposable
    {
        protected readonly Server _Server = new Server();
        protected readonly string _Data = Directory.CreateTempSubdirectory("phone").FullName;

        public void Dispose()
        {
            _Server.Dispose();
            Directory.Delete(_Data, true);
        }

        /// <summary>A copy of the sample site, changed for one test, in the data folder.</summary>
        protected string DataFile(Action<JsonNode> change)
        {
            var data = JsonNode.Parse(File.ReadAllText(Server.SAMPLE), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            change(data);
            string dataFile = Path.Combine(_Data, "site.json");
            File.WriteAllText(dataFile, data.ToJsonString());
            return dataFile;
        }
    }
}
