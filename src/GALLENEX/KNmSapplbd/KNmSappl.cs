/*
 * Exposes a WCF session service to COM callers: each method converts COM-style arguments (DBNull,
 * untyped arrays) into the contract's object[] shape, forwards the call through the channel in
 * com, and turns WCF exceptions into COMException. Set_Appserver must run before any call, and
 * ProgramLogin should follow, because both store the values that InicializaServer replays to
 * rebuild the channel and log in again. On a CommunicationException or TimeoutException, several
 * methods call InicializaServer and repeat the request once; others report the inactivity text in
 * Message, and ProgramLogin and Procesar return 0 with the error text. Dispose closes or aborts
 * the channel.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;
using KNmSapplBD.ServiceReference;

namespace KNmSapplBD
{
    /// <summary>
    /// The fixed Guid and ProgId are how registered COM clients find this class; AutoDual exposes
    /// every public method, including the Midas.IAppServer ones, on a class interface for early and
    /// late binding.
    /// </summary>
    [ComVisible(true)]
    [Guid("A9D5B2DB-9D65-4114-B381-642ADE509893")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmSapplBD.KNmSappl")]
    public class KNmSappl : IKNmSappl, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs; any call before that fails with a NullReferenceException,
        /// which the catch-all clauses wrap in a COMException.
        /// </summary>
        IKNmSapplWCF com;
        /// <summary>
        /// g_data_in holds the last login input so InicializaServer can repeat the login;
        /// g_data_out receives only the output of that repeated login.
        /// </summary>
        object g_data_in, g_data_out;
        string g_Txterror, g_servidor, g_puerto;
        /// <summary>
        /// Appended to the exception type name when a transport failure is reported instead of
        /// retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM needs a public parameterless constructor; all setup happens in Set_Appserver.
        /// </summary>
        public KNmSappl()
        {
        }
        /// <summary>
        /// Rebuilds the channel from the stored server and port, then repeats the login with the
        /// stored input. A return of 1 is treated as a failed login and raised with the server's
        /// error text. A transport failure during this login does not throw, because ProgramLogin
        /// returns 0 in that case, so the caller's retry still runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        public void Set_Appserver(string servidor, string puerto)
        {
            // Server and port are saved before the channel is created so that InicializaServer can
            // reconnect to the same endpoint later.
            g_servidor = servidor;
            g_puerto = puerto;
            com = new ServiceWrapper<IKNmSapplWCF>(servidor, puerto).Channel;
        }
        /// <summary>
        /// Forwards a delta to the server and maps a null result to DBNull.Value, so COM callers
        /// receive a null variant.
        /// </summary>
        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object data;
            try
            {
                data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null)
                {
                    return DBNull.Value;
                }
                return data;
            }
            catch (FaultException exc)
            {
                // FaultException must be caught before CommunicationException because it derives
                // from it; server faults are reported with their own message and never retried.
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and retry once. Exceptions from the retry are thrown from inside this
                // catch clause, so the later catch clauses do not see them and they reach the
                // caller unwrapped.
                InicializaServer();
                data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null)
                {
                    return DBNull.Value;
                }
                return data;
            }
            catch (TimeoutException)
            {
                // A timeout gets the same handling as a lost connection: one reconnect and one
                // retry.
                InicializaServer();
                data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null)
                {
                    return DBNull.Value;
                }
                return data;
            }
            catch (Exception e)
            {
                // Other failures, including a missing channel, are wrapped with the exception type
                // name directly followed by its message, with no separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Normalises the COM arguments before calling: a null CommandText becomes an empty string,
        /// and a Params value that is not already an array is wrapped in a one-element array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull becomes "" first, so it reaches the server as a one-element array holding an
            // empty string; for example Params = 5 is sent as {5}, and an object[] of two values
            // is sent unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] dataParams;
            if ((Params is object[]) && (!(Params is DBNull)))
            {
                dataParams = (object[])Params;
            }
            else
            {
                dataParams = new object[1];
                dataParams[0] = Params;
            }
            object data;
            try
            {
                data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref dataParams, ref OwnerData);
                // Params is reset to an empty string after the call, so values the server returns
                // through dataParams are not passed back to the caller.
                Params = "";
                return data;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect-and-retry as AS_ApplyUpdates, reusing the arguments
                // already normalised above.
                InicializaServer();
                data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref dataParams, ref OwnerData);
                Params = "";
                return data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref dataParams, ref OwnerData);
                Params = "";
                return data;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        public object AS_DataRequest(String ProviderName, object Data)
        {
            object[] dataOwner;
            // Only DBNull is replaced, by a one-element array holding an empty string; any other
            // value must be an object[]. The cast runs before the try block, so an
            // InvalidCastException reaches the caller unwrapped.
            if (!(Data is DBNull))
            {
                dataOwner = (object[])Data;
            }
            else
            {
                dataOwner = new object[1];
                dataOwner[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, dataOwner);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                // A lost connection is retried once after reconnecting. Unlike in AS_ApplyUpdates,
                // a timeout is not retried and is reported with the inactivity text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, dataOwner);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Error handling matches AS_DataRequest: one retry on a lost connection, and the
        /// inactivity message on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// OwnerData is passed by reference so values the server sets are returned to the caller;
        /// error handling matches AS_DataRequest.
        /// </summary>
        public object AS_GetParams(String ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Forwards a single row request with OwnerData by reference; errors are handled as in
        /// AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ methods, nothing is retried; a lost connection is reported with its
        /// own message.
        /// </summary>
        public void AS_Execute(String ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Returns the server's result code; InicializaServer treats 1 as a failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call so that InicializaServer can
                // replay this login later; it must be an object[] for the call to go through.
                g_data_in = p_data_in;
                object[] dataIN = (object[])p_data_in;
                object[] dataOUT;
                int retorno = com.ProgramLogin(dataIN, out dataOUT, out p_txtError);
                p_data_out = dataOUT;
                return retorno;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                // Transport failures are not thrown: the caller gets 0, the boxed integer 0 as
                // output and the exception text in p_txtError, so a 0 result alone does not show
                // that the server was reached.
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (TimeoutException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (Exception e)
            {
                // Unlike most methods here, only the message is wrapped, without the type name.
                throw new COMException(e.Message);
            }
        }
        /// <summary>
        /// DBNull input is sent as a one-element array holding an empty string; other input is cast
        /// before the try block, so a non-array value throws InvalidCastException unwrapped.
        /// Nothing is retried, and both transport errors are reported with the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataIN;
            if (pDataIN is DBNull)
            {
                dataIN = new object[1];
                dataIN[0] = "";
            }
            else
            {
                dataIN = (object[])pDataIN;
            }
            try
            {
                object[] dataOUT;
                int retorno = com.Generic(dataIN, out dataOUT);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Returns the server's date and time. This method and the next four never retry; transport
        /// failures are reported as the type name, two spaces and the inactivity text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Sends the program array and user details and returns the server's output array through
        /// pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try block here, so a non-array argument is reported as a
                // wrapped InvalidCastException.
                object[] dataIN = (object[])pArrPrograma;
                object[] dataOUT;
                com.BuscarPathProgramaArreglo(dataIN, pStParams, pStTipUsua, pStCodUsua, out dataOUT);
                pDataOUT = dataOUT;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                return com.GenerarRMT(dataIN);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                com.AsignaEmpresa(dataIN);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Retries once after reconnecting on either transport failure, as AS_ApplyUpdates does.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because locals declared in the try block are out of scope
                // in the catch clause.
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Nothing is retried. As in ProgramLogin, transport failures return 0, with the boxed
        /// integer 0 as output and the exception text in pStError, instead of throwing.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] dataIN = (object[])pDataIn;
                object[] dataOUT;
                int retorno = com.Procesar(dataIN, out dataOUT, out pStError);
                pDataOut = dataOUT;
                return retorno;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                pDataOut = 0;
                pStError = exc.Message;
                return 0;
            }
            catch (TimeoutException exc)
            {
                pDataOut = 0;
                pStError = exc.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Same single reconnect-and-retry as EjecutarSQL.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] dataIN = (object[])pDataIn;
                object[] dataOUT;
                int retorno = com.Progreso(dataIN, out dataOUT, out pStError);
                pDataOut = dataOUT;
                return retorno;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] dataIN = (object[])pDataIn;
                object[] dataOUT;
                int retorno = com.Progreso(dataIN, out dataOUT, out pStError);
                pDataOut = dataOUT;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] dataIN = (object[])pDataIn;
                object[] dataOUT;
                int retorno = com.Progreso(dataIN, out dataOUT, out pStError);
                pDataOut = dataOUT;
                return retorno;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel cannot be closed normally, because Close would throw, so
                // it is aborted; any other channel is closed gracefully.
                if (((IClientChannel) com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
