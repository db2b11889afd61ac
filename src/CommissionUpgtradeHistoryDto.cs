/*
 * Holds one plan change as plain settable properties: transaction, account and user IDs, the
 * Msisdn, its time, and the code, name and price of the old and the new plan.
 */
namespace EVBERO.CommissionEngine.Plugins.DataManager.OrderHistoryFetch.Dtos
{
    public class CommissionUpgtradeHistoryDto
    {
        public string TransactionID { get; set; }
        public string AccountID { get; set; }
        public DateTime DateTime { get; set; }
        public string Msisdn { get; set; }
        public string NewPlanCode { get; set; }
        public string NewPlanName { get; set; }
        public double NewPlanPrice { get; set; }
        public string OldPlanCode { get; set; }
        public string OldPlanName { get; set; }
        public double OldPlanPrice { get; set; }
        public string UserID { get; set; }
    }
}
