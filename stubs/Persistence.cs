// Stand-in for the commission engine's persistence interfaces (not on any registry): the host hands it in.
namespace EVBERO.CommissionEngine.Persistence.Interfaces.OT.Tables.Data
{
    public interface IUnitOfWork
    {
    }
}
