// Stand-in for the application server, which can't be had here. It hosts a plain implementation
// of IKNmRPDosWCF over net.tcp on the port given as its first argument, until its input ends.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KNmRPDosBD.ServiceReference;

namespace KNmRPDosWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRPDosService : IKNmRPDosWCF
    {
        private static readonly Dictionary<string, object> packets = new Dictionary<string, object>();
        private bool loggedIn;

        private void Call(string operation, params object[] received)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", received) + ")");
            if (!loggedIn && operation != "BuscarFechaServidor")
            {
                throw new FaultException(operation + ": the session has not logged in");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (packets) packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, string.Join("|", Params));
            object packet;
            lock (packets) packets.TryGetValue(ProviderName, out packet);
            RecsOut = packet == null ? 0 : 1;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, string.Join("|", Data));
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            lock (packets) return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + pDataIN[0] + ")");
            if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pDataOUT = null;
                pStError = "The user and the password are required";
                return 1;
            }
            loggedIn = true;
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", string.Join("|", pDataIN));
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", string.Join("|", pArrPrograma), pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", string.Join("|", pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", string.Join("|", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", string.Join("|", pDataIN));
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static ServiceHost OpenHost(string port)
        {
            var host = new ServiceHost(typeof(KNmRPDosService));
            host.AddServiceEndpoint(typeof(IKNmRPDosWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmRPDosWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = OpenHost(args[0]);
            Console.WriteLine("Listening on port " + args[0]);
            while (Console.ReadLine() != null) { }
            host.Close();
        }
    }
}
