using System.IO;
using System.Text;
using System.Threading.Tasks;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.DTMKit.Engine;
using Persistence = DRASATOR.BusinessModel.Parameter.Persistence;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions
{
    /// <summary>
    /// Exports the device's parameter values to an XML data set file and imports such a file
    /// (also one written by the app) back into the global instance data set, through the
    /// business model's Persistence.
    /// </summary>
    public class AppDataManager
    {
        private readonly IKernel mKernel;
        private readonly IParameterManager mParameterManager;

        public AppDataManager(IKernel kernel, IParameterManager parameterManager)
        {
            mKernel = kernel;
            mParameterManager = parameterManager;
        }

        /// <summary>Writes the values of every device instance to the file (UTF-8), replacing it.</summary>
        public Task SaveXMLDataSetAsync(string filename)
        {
            return Task.Run(() => File.WriteAllText(filename, new Persistence(mParameterManager, mKernel).SerializeParameterData(), Encoding.UTF8));
        }

        /// <summary>
        /// Reads an XML data set from the stream and applies its values. Entries that can't be
        /// applied are logged and reported once by the persistence. Without a persistence given,
        /// the one over this kernel and parameter manager is used.
        /// </summary>
        public async Task LoadXMLDataSetAsync(Stream stream, IPersistence persistence)
        {
            string xml;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                xml = await reader.ReadToEndAsync();
            }
            (persistence ?? new Persistence(mParameterManager, mKernel)).DeserializeParameterData(xml);
        }
    }
}
