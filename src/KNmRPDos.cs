/*
 * Exposes a COM object that forwards every call, both the IAppServer provider operations and the
 * IKNmRPDos operations, to a WCF channel typed as IKNmRPDosWCF, turning loosely typed COM
 * arguments into object arrays for the service. Set_Appserver must run first because it creates
 * the channel and records the endpoint. ProgramLogin records its input so that InicializaServer
 * can later rebuild the channel and log in again with the same data. Several methods answer a
 * CommunicationException, and some a TimeoutException too, by reconnecting and retrying once. Most
 * other failures reach the caller as a COMException. Dispose closes the channel, or aborts it when
 * faulted.
 */
using System;
using System.Runtime.InteropServices;
using Midas;

using System.ServiceModel;
using KactusDiscovery;
using KNmRPDosBD.ServiceReference;

namespace KNmRPDosBD
{

    /// <summary>
    /// AutoDual publishes a dual class interface, and the ProgId lets late-bound COM clients create
    /// the object by name. IAppServer supplies the AS_ provider operations below.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("66ACE20A-D648-4FCE-8404-FA0CA16F061B")]
    [ProgId("KNmRPDosBD.KNmRPDos")]
    
    public class KNmRPDos : IKNmRPDos, IAppServer, IDisposable
    {
        /// <summary>
        /// The service channel, null until Set_Appserver runs. A call made before that dereferences
        /// null inside a try, so the general catch reports a COMException whose text begins with
        /// System.NullReferenceException.
        /// </summary>
        private IKNmRPDosWCF com;

        /// <summary>
        /// Sends a delta to the named provider. On a communication failure or timeout it rebuilds
        /// the channel through InicializaServer and sends the same arguments once more. An
        /// exception raised by that retry leaves the method unwrapped, because exceptions thrown
        /// inside one catch clause are not caught by the other clauses of the same try.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result from the service is replaced by DBNull.Value, so the COM caller
                // receives a database null rather than a null reference.
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }

            catch (System.ServiceModel.FaultException error)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the CommunicationException one. Otherwise a service-side fault would
                // trigger a reconnect and a resend.
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                // InicializaServer throws a COMException if the re-login returns 1, and the retry
                // below is then skipped.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (Exception error)
            {
                // The COMException text is the exception's full type name followed directly by its
                // message, with no separator.
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }

        }

        /// <summary>
        /// Normalises the COM arguments before forwarding them to the service. A null CommandText
        /// becomes "". Params always reaches the service as an object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull Params is first turned into "", so the branch below wraps it as the
            // one-element array {""}.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] par;
            // An array is passed through as it is. Any other single value is wrapped, so Params =
            // 5 becomes {5}.
            if (Params is object[] && !(Params is DBNull))
            {
                par = (object[])Params;
            }
            else
            {
                par = new object[1];
                par[0] = Params;
            }

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                // After a successful call, the caller's Params is reset to "" rather than
                // receiving whatever the service wrote back into par.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }

        }

        /// <summary>
        /// Data must be DBNull or an object[]. DBNull is sent as {""}. The cast runs before the
        /// try, so other values raise InvalidCastException unwrapped. Only a communication failure
        /// is retried; a timeout is reported instead.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] par;

            if (!(Data is DBNull))
            {
                par = (object[])Data;
            }
            else
            {
                par = new object[1];
                par[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, par);
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, par);

            }
            catch (TimeoutException time_ex)
            {
                // The COMException text joins the type name and the fixed inactivity message, not
                // the timeout's own text.
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }

        }

        /// <summary>
        /// Same pattern as AS_DataRequest: reconnect and retry once on a communication failure, and
        /// report a timeout with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }
        }

        /// <summary>
        /// OwnerData is passed by ref so values the service returns reach the COM caller. Retry
        /// behaviour matches AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }
        }

        /// <summary>
        /// Forwards a row request with the same single reconnect-and-retry on a communication
        /// failure.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, a communication failure is not retried here. Its own
        /// message is passed on in the COMException.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());

            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }
        }

        /// <summary>
        /// Last login input, replayed by InicializaServer. The two fields below only receive the
        /// outputs of that replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Appended after the exception type name when a timeout, or in some methods a
        /// communication failure, is reported to the COM caller.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Endpoint saved by Set_Appserver so that InicializaServer can reopen the same address.
        /// </summary>
        private string g_server;
        private string g_port;
        public KNmRPDos() { }

        /// <summary>
        /// Rebuilds the channel to the saved endpoint, then replays the saved login. It needs an
        /// earlier ProgramLogin; otherwise g_data_in is null and the login fails.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_port);

            // Only a result of 1 counts as a failed login. A communication failure makes
            // ProgramLogin return 0, so no exception is thrown here and the caller's retry still
            // runs.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Logs in through the service and returns its result code. Communication failures and
        /// timeouts are not thrown: they return 0 with p_data_out set to 0 and the error text in
        /// p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so even an input that fails the cast becomes the data
                // InicializaServer replays.
                g_data_in = p_data_in;
                object[] p_array_in = (object[])p_data_in;
                object[] ar_data;

                int result = com.ProgramLogin(p_array_in, out ar_data, out p_txtError);
                p_data_out = ar_data;
                return result;
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                p_data_out = 0;
                p_txtError = error.Message.ToString();
                return 0;

            }
            catch (TimeoutException error)
            {
                p_data_out = 0;
                p_txtError = error.Message.ToString();
                return 0;

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }

        }

        /// <summary>
        /// A DBNull input is sent as {""}; any other input must be an object[]. The cast runs
        /// outside the try, so other types raise InvalidCastException unwrapped.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_data;
            if (pDataIN is System.DBNull)
            {
                p_data = new object[1];
                p_data[0] = "";
            }
            else
            {
                p_data = (object[])pDataIN;
            }
            try
            {
                object[] ar_data;
                int result = com.Generic(p_data, out ar_data);
                pDataOUT = ar_data;
                return result;

            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                // Communication failures are not retried here. They are reported with the
                // inactivity message.
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + Message);

            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message.ToString());
            }

        }

        /// <summary>
        /// Returns the server's date and time. Errors other than faults are reported as the type
        /// name, two spaces and a message, for example "System.TimeoutException  " followed by the
        /// inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message.ToString());
            }

        }

        /// <summary>
        /// Forwards the program code with the same error formatting as BuscarFechaServidor and no
        /// retry.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message.ToString());
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The cast is inside the try, so a wrong type becomes a
        /// COMException whose text starts with System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_array = (object[])pArrPrograma;
                object[] ar_data;

                com.BuscarPathProgramaArreglo(p_array, pStParams, pStTipUsua, pStCodUsua, out ar_data);
                pDataOUT = ar_data;

            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message.ToString());
            }
        }

        /// <summary>
        /// Returns the service's integer result. Failures follow the two-space COMException format
        /// with no retry.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] p_array = (object[])pDataIN;
                int result = com.GenerarRMT(p_array);

                return result;


            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message.ToString());
            }

        }

        /// <summary>
        /// Sends the array to the service with no result. Errors are wrapped the same way as in
        /// GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_array = (object[])pDataIN;
                com.AsignaEmpresa(p_array);
            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time_ex)
            {
                throw new System.Runtime.InteropServices.COMException(time_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message.ToString());
            }

        }

        /// <summary>
        /// Runs the request on the service and returns its result code, error text and output
        /// array. A communication failure or timeout triggers one reconnect and a resend of the
        /// same input.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p_array = (object[])pDataIN;
                object[] ar_data;
                int result = com.EjecutarSQL(p_array, out ar_data, out pStError);
                pDataOUT = ar_data;
                return result;

            }
            catch (System.ServiceModel.FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message.ToString());
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because variables declared in the try block are out of
                // scope in the catch.
                object[] p_array = (object[])pDataIN;
                object[] ar_data;
                int result = com.EjecutarSQL(p_array, out ar_data, out pStError);
                pDataOUT = ar_data;
                return result;

            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] p_array = (object[])pDataIN;
                object[] ar_data;
                int result = com.EjecutarSQL(p_array, out ar_data, out pStError);
                pDataOUT = ar_data;
                return result;

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message.ToString());
            }

        }

        /// <summary>
        /// Keeps the endpoint arguments so the connection can be rebuilt later, then opens a new
        /// channel. Calling this again aborts the channel in com and replaces it with a new one.
        /// </summary>
        public void Set_Appserver(string server, string port)
        {

            g_server = server;
            g_port = port;

            // Abort rather than Close: after a dropped connection Close would fail.
            if (com != null)
            {
                ((System.ServiceModel.IClientChannel)com).Abort();
            }

            var serviceWrapper = new ServiceWrapper<IKNmRPDosWCF>(server, port);
            com = serviceWrapper.Channel;
        }

        #region "Cierre del canal de comunicacion WCF"

        private void OnChannelFaulted(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel if one was created. Nothing stops a later call from reaching the
        /// closed channel.
        /// </summary>
        public void Dispose()
        {
             
            if (com != null)
            {
                // A faulted channel is aborted, because Close on a faulted WCF channel throws. A
                // healthy one is closed normally.
                if (((System.ServiceModel.IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();

                }
            }
        }

        #endregion
    }
}
