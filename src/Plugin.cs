/*
 * Turns a JSON list of plan-upgrade records from the plugin data bag into typed upgrade-history
 * DTOs and returns them as a JSON string in the result's context data. The input text comes from
 * the previous plugin's output when present, otherwise from the task parameter. Each record's date
 * and both prices are parsed strictly. Any exception is caught and reported as a failed status
 * with its message instead of propagating.
 */
using AutoMapper;
using EVBERO.CommissionEngine.Persistence.Interfaces.OT.Tables.Data;
using EVBERO.PluginHost.Common.DataContract;
using EVBERO.PluginHost.Common.DataContract.Adapter;
using EVBERO.PluginHost.Common.DataContract.Plugin;
using EVBERO.Utilities;
using Microsoft.Extensions.Logging;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVBERO.CommissionEngine.Plugins.DataManager.OrderHistoryFetch.Dtos;


namespace EVBERO.CommissionEngine.Plugins.DataManager.UpgradeHistoryFetch.OT
{
    public class Plugin : IBasePluginAsync
    {
        private readonly IUnitOfWork unitOfWork;
        private int _pluginID;
        /// <summary>
        /// The unit of work and logger are kept. The mapper is accepted but not stored.
        /// </summary>
        public Plugin(IUnitOfWork unitOfWork, ILogger<Plugin> logger, IMapper mapper)
        {
            this.unitOfWork = unitOfWork;
            _logger = logger;
        }
        public int PluginID
        {
            get { return _pluginID; }
            set
            {

                _pluginID = value;
            }
        }

        public ILogger _logger { get; }

        /// <summary>
        /// Always returns a result rather than throwing. On success, context data holds the
        /// serialized list and a success status. On failure, it holds a failed status and a reason.
        /// </summary>
        public async Task<AdapterResult> RunAsync(DataBag<Object> AdapterDataBag)
        {
            AdapterResult result = new AdapterResult();

            try
            {
                List<CommissionUpgtradeHistoryDto> commissionUpgradeHistory = new List<CommissionUpgtradeHistoryDto>();

                dynamic requestData;

               
                // When both keys exist, the previous plugin's entry wins. The task parameter is
                // then read from inside that entry, not from the top-level key.
                if (AdapterDataBag.ContainsKey(Constant.Previous_Plugin_Input) && AdapterDataBag.ContainsKey(Constant.Task_Parameter))
                {
                    requestData = JsonConvert.DeserializeObject<List<dynamic>>(AdapterDataBag[Constant.Previous_Plugin_Input][Constant.Task_Parameter]);
                }
                else if (AdapterDataBag.ContainsKey(Constant.Task_Parameter))
                {
                    string request = AdapterDataBag[Constant.Task_Parameter];
                    // A null task parameter leaves requestData null, so the run succeeds with an
                    // empty list.
                    requestData = request != null ? JsonConvert.DeserializeObject<List<dynamic>>(request) : null;
                }
                else
                {
                    // With no task parameter at all, the run fails before any parsing and adds no
                    // history key.
                    result.ResultBag.ContextData.Add(Constant.Plugin_Process_Status, Constant.Plugin_Process_Status_Faild);
                    result.ResultBag.ContextData.Add(Constant.Plugin_Process_Status_Faild_Reason, "Ordar history fetch data is empty");
                    return result;
                }


                if (requestData != null)
                {
                    foreach (var item in requestData)
                    {
                        // Each list element is passed to DeserializeObject again, and its fields
                        // are then read dynamically by name and cast to string.
                        var itemData = JsonConvert.DeserializeObject(item);
                        string StartDateString = (string)itemData.DateTime;
                        // A missing or unreadable date throws, and the call fails with its message.
                        DateTime StartDate = DateTime.ParseExact(StartDateString, DateUtils.DATE_FORMATS,
                        CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);

                        // Prices are parsed with the invariant culture, so "12.50" becomes 12.5. A
                        // null or comma-decimal price throws, and the whole run fails, discarding
                        // records already built.
                        string oldPlanPrice       = (string)itemData.OldPlanPrice;
                        string newPlanPrice       = (string)itemData.NewPlanPrice;

                        var obj = new CommissionUpgtradeHistoryDto()
                        {
                            TransactionID = (string)itemData.TransactionID,
                            AccountID     = (string)itemData.AccountID,
                            DateTime      = StartDate,
                            Msisdn        = (string)itemData.Msisdn,
                            NewPlanCode   = (string)itemData.NewPlanCode,
                            NewPlanName   = (string)itemData.NewPlanName,
                            NewPlanPrice  = double.Parse(newPlanPrice, CultureInfo.InvariantCulture),
                            OldPlanCode   = (string)itemData.OldPlanCode,
                            OldPlanName   = (string)itemData.OldPlanName,
                            OldPlanPrice  = double.Parse(oldPlanPrice, CultureInfo.InvariantCulture),
                            UserID        = (string)itemData.UserID
                             
                        };
                        commissionUpgradeHistory.Add(obj);
                    }
                }

                // Only awaits a one-millisecond delay, giving the method a real asynchronous step.
                await LongRunningOperationAsync();

                // An empty list serializes as "[]", so the key is still written when no records
                // were read.
                string jsonString = JsonConvert.SerializeObject(commissionUpgradeHistory);
                result.ResultBag.ContextData.Add(Constant.Plugin_Process_Key_ActivationHistory, jsonString);

                result.ResultBag.ContextData.Add(Constant.Plugin_Process_Status, Constant.Plugin_Process_Status_Success);
            }
            catch (Exception ex)
            {
                result.ResultBag.ContextData.Add(Constant.Plugin_Process_Status, Constant.Plugin_Process_Status_Faild);
                result.ResultBag.ContextData.Add(Constant.Plugin_Process_Status_Faild_Reason, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Completes after roughly one millisecond and has no other effect.
        /// </summary>
        public async Task LongRunningOperationAsync()
        {
            await Task.Delay(1);
        }
    }
}
