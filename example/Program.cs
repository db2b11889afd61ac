// Does the plug-in host's part: fills the bag from files, runs the plug-in, prints its result.
using AutoMapper;
using EVBERO.CommissionEngine.Plugins.DataManager.UpgradeHistoryFetch.OT;
using EVBERO.PluginHost.Common.DataContract;
using Microsoft.Extensions.Logging.Abstractions;

var bag = new DataBag<object>();
// With no arguments the bag stays empty.
if (args.Length > 0)
{
    // The first file's whole text becomes the task parameter.
    bag.ContextData.Add(Constant.Task_Parameter, File.ReadAllText(args[0]));
}
if (args.Length > 1)
{
    // The second file's text is nested in a bag of its own under Previous_Plugin_Input.
    var previous = new DataBag<object>();
    previous.ContextData.Add(Constant.Task_Parameter, File.ReadAllText(args[1]));
    bag.ContextData.Add(Constant.Previous_Plugin_Input, previous);
}

var mapper = new MapperConfiguration(cfg => { }).CreateMapper();
// NullLogger discards all log output, so only the printed bag shows the outcome.
var plugin = new Plugin(null, NullLogger<Plugin>.Instance, mapper);
var result = await plugin.RunAsync(bag);
foreach (var pair in result.ResultBag.ContextData)
{
    Console.WriteLine($"{pair.Key}: {pair.Value}");
}
