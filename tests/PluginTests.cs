using AutoMapper;
using EVBERO.CommissionEngine.Plugins.DataManager.OrderHistoryFetch.Dtos;
using EVBERO.CommissionEngine.Plugins.DataManager.UpgradeHistoryFetch.OT;
using EVBERO.PluginHost.Common.DataContract;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using System.Globalization;
using Xunit;

namespace EVBERO.CommissionEngine.Plugins.DataManager.UpgradeHistoryFetch.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The path is relative to the working directory, so records.json must be in the test
        /// output folder.
        /// </summary>
        private static readonly string Records = File.ReadAllText("records.json");

        private static Dictionary<string, object> Run(DataBag<object> bag)
        {
            // The constructor arguments match example/Program.cs. .Result blocks because these
            // tests are synchronous.
            var plugin = new Plugin(null, NullLogger<Plugin>.Instance, new MapperConfiguration(cfg => { }).CreateMapper());
            return plugin.RunAsync(bag).Result.ResultBag.ContextData;
        }

        private static DataBag<object> Bag(string taskParameter)
        {
            var bag = new DataBag<object>();
            bag.ContextData.Add(Constant.Task_Parameter, taskParameter);
            return bag;
        }

        [Fact]
        public void RecordsBecomeUpgradeHistory()
        {
            // German culture uses a decimal comma. The expected prices and dates show that parsing
            // here does not follow the current culture. The culture is set on the test thread and
            // not restored.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var result = Run(Bag(Records));

            Assert.Equal(Constant.Plugin_Process_Status_Success, result[Constant.Plugin_Process_Status]);
            var history = JsonConvert.DeserializeObject<List<CommissionUpgtradeHistoryDto>>((string)result[Constant.Plugin_Process_Key_ActivationHistory]);
            Assert.Equal(2, history.Count);
            Assert.Equal(new[] { "T1", "T2" }, history.Select(h => h.TransactionID));
            Assert.Equal(new[] { "A1", "A2" }, history.Select(h => h.AccountID));
            Assert.Equal(new[] { "U1", "U2" }, history.Select(h => h.UserID));
            Assert.Equal("0700000002", history[1].Msisdn);
            Assert.Equal("P1 Basic P2 Plus", $"{history[0].OldPlanCode} {history[0].OldPlanName} {history[0].NewPlanCode} {history[0].NewPlanName}");
            Assert.Equal(new[] { new DateTime(2024, 5, 1, 10, 30, 0), new DateTime(2024, 6, 2, 8, 0, 0) }, history.Select(h => h.DateTime));
            // The 29 becomes a double because the array is double[].
            Assert.Equal(new[] { 19.99, 29 }, history.Select(h => h.NewPlanPrice));
            Assert.Equal(new[] { 9.5, 19.99 }, history.Select(h => h.OldPlanPrice));
            // The task parameter is a JSON array of strings, each itself a JSON object. This
            // day-first date must fail even under de-DE.
            var badDate = Run(Bag(JsonConvert.SerializeObject(new[] { "{\"DateTime\":\"01.05.2024\",\"NewPlanPrice\":1,\"OldPlanPrice\":2}" })));
            Assert.Equal(Constant.Plugin_Process_Status_Faild, badDate[Constant.Plugin_Process_Status]);
        }

        [Fact]
        public void NoTaskParameterFails()
        {
            var result = Run(new DataBag<object>());

            Assert.Equal(Constant.Plugin_Process_Status_Faild, result[Constant.Plugin_Process_Status]);
            // This text must match the plug-in's wording exactly, spelling included.
            Assert.Equal("Ordar history fetch data is empty", result[Constant.Plugin_Process_Status_Faild_Reason]);
            Assert.False(result.ContainsKey(Constant.Plugin_Process_Key_ActivationHistory));
        }

        [Fact]
        public void NullTaskParameterGivesEmptyHistory()
        {
            // A null parameter succeeds with an empty list, while a missing key fails.
            var result = Run(Bag(null));

            Assert.Equal(Constant.Plugin_Process_Status_Success, result[Constant.Plugin_Process_Status]);
            Assert.Equal("[]", result[Constant.Plugin_Process_Key_ActivationHistory]);
        }

        [Fact]
        public void PriceThatIsNoNumberFails()
        {
            var result = Run(Bag(JsonConvert.SerializeObject(new[] { "{\"DateTime\":\"2024-05-01 10:30:00\",\"NewPlanPrice\":\"abc\"}" })));

            Assert.Equal(Constant.Plugin_Process_Status_Faild, result[Constant.Plugin_Process_Status]);
            // The reason is the exception message, taken from double.Parse rather than written
            // out, so it matches the runtime's wording.
            Assert.Equal(Assert.Throws<FormatException>(() => double.Parse("abc")).Message, result[Constant.Plugin_Process_Status_Faild_Reason]);
        }

        [Fact]
        public void PreviousPluginInputTakesPrecedence()
        {
            var bag = Bag(Records);
            // Only the previous bag's record appears, not those from records.json.
            bag.ContextData.Add(Constant.Previous_Plugin_Input, Bag(JsonConvert.SerializeObject(new[] { "{\"TransactionID\":\"P\",\"DateTime\":\"2024-05-01 10:30:00\",\"NewPlanPrice\":1,\"OldPlanPrice\":2}" })));

            var history = JsonConvert.DeserializeObject<List<CommissionUpgtradeHistoryDto>>((string)Run(bag)[Constant.Plugin_Process_Key_ActivationHistory]);

            Assert.Equal("P", Assert.Single(history).TransactionID);
        }
    }
}
