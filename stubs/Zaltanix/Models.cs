// Stand-in for the maker's framework (Zaltanix.Core models): the static model interface and the sale data.
namespace zaltanix.corebase
{
    public interface IGameStaticModel
    {
        object GetConfiguration();
    }
}

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class SaleDynamicModel
    {
        public long end_time;
    }
}
