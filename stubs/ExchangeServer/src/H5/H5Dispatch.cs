// Stand-in for the exchange's quote (H5) server (outside code): the methods of the H5 listener.
// A frame {"seq":n,"method":"..","params":{..}} is answered with {"seq":n,"error_no":0,
// "error_info":"","data":<what this returns>}; a Refusal becomes the error number and text.
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        private JToken HandleH5(string method, JObject parameters)
        {
            throw new Refusal("unknown method: " + method);
        }
    }
}
