using System.IO;
using System.Linq;
using Evritra.VantageService.Utilities.Contract;
using ThinkKeyboardAddin.Entry;
using ThinkKeyboardAddin.PayloadTypes;
using Xunit;

namespace ThinkKeyboardAddin.Tests
{
    public class AddinTests
    {
        private const string Contract = "SystemManagement.Keyboard";

        /// <summary>
        /// Writes the simulated machine that the device stand-in reads beside the assemblies.
        /// </summary>
        private static void Device(string lines)
        {
            File.WriteAllText(Path.Combine(KeyboardHelper.AssemblyDirectory, "KeyboardDevice.txt"), lines);
        }

        private static Setting Setting(Response response, string key)
        {
            return KeyboardSettingsResponse.FromJson(response.Payload).List.Items.Single(setting => setting.Key == key);
        }

        [Fact]
        public void GetAllSettings_AnswersTheBuiltInLevelAndStatus()
        {
            Device("BacklightLevel=2\nBacklightStatus=1\n");

            Response response = new AddinEntry().HandleRequest(new Request() { Contract = Contract, Command = "Get-All-Settings" }, null);

            Assert.Equal("TwoLevels", Setting(response, "KeyboardBacklightLevel").Value);
            Assert.Equal("Level_1", Setting(response, "KeyboardBacklightStatus").Value);
        }
    }
}
