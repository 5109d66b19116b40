/*
 * Plain class pairing an EInstruction with a string parameter; it has no data-contract attributes.
 */
using NLog;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Web.Script.Serialization;
using Logger = NLog.Logger;

namespace C_Service_WCF
{
    public class LoginDTO
    {
        public EInstruction Instruction;
        public string Parameter;
    }
}
