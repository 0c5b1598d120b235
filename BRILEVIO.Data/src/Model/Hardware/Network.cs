/*
 * Empty Network type that has only a parameterless constructor.
 */
namespace BRILEVIO.Data.Model.Hardware
{
    class Network
    {
        public Network()
        { }
    }
}
