// Stand-in for the plug-in host's contract library (not on any registry): only what Plugin uses.
namespace EVBERO.PluginHost.Common.DataContract
{
    public class DataBag<T>
    {
        public Dictionary<string, T> ContextData { get; } = new Dictionary<string, T>();

        public bool ContainsKey(string key) => ContextData.ContainsKey(key);

        public dynamic this[string key] => ContextData[key];
    }

    public static class Constant
    {
        public const string Previous_Plugin_Input = "Previous_Plugin_Input";
        public const string Task_Parameter = "Task_Parameter";
        public const string Plugin_Process_Status = "Plugin_Process_Status";
        public const string Plugin_Process_Status_Success = "Success";
        public const string Plugin_Process_Status_Faild = "Failed";
        public const string Plugin_Process_Status_Faild_Reason = "Plugin_Process_Status_Faild_Reason";
        public const string Plugin_Process_Key_ActivationHistory = "ActivationHistory";
    }
}

namespace EVBERO.PluginHost.Common.DataContract.Adapter
{
    public class AdapterResult
    {
        public DataBag<object> ResultBag { get; } = new DataBag<object>();
    }
}

namespace EVBERO.PluginHost.Common.DataContract.Plugin
{
    using EVBERO.PluginHost.Common.DataContract.Adapter;

    public interface IBasePluginAsync
    {
        int PluginID { get; set; }

        Task<AdapterResult> RunAsync(DataBag<Object> AdapterDataBag);
    }
}
