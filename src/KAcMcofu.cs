/*
 * Exposes a session-based WCF service to COM clients as a ProgId-registered object that implements
 * both the IKAcMcofu calls and the Midas.IAppServer AS_ calls. Each service call forwards its
 * arguments over the channel in com, turns DBNull or Object inputs into the object[] the service
 * contract expects, and reports most failures as COMException. Set_Appserver must run first to
 * build the channel, and ProgramLogin should follow, because its input is kept for reconnects. On
 * a lost connection several members call InicializaServer, which rebuilds the channel and replays
 * the login, and then repeat the call once; the others only report the failure.
 */
using System;
using System.Runtime.InteropServices;

namespace KAcMcofuBD
{
    /// <summary>
    /// AutoDual publishes the class members through a generated dual interface, so COM clients can
    /// bind early or late to the AS_ and IKAcMcofu members alike.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KAcMcofuBD.KAcMcofu")]
    [Guid("90E00CE0-A049-40C6-B01F-6174F09495F2")]
    public class KAcMcofu : IKAcMcofu, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the WCF service, null until Set_Appserver runs; an earlier call raises
        /// NullReferenceException, which each method's general catch turns into a COMException.
        /// </summary>
        ServiceReference.IKAcMcofuWCF com;

        /// <summary>
        /// Login input kept by ProgramLogin, so that InicializaServer can replay the same login on
        /// a new channel.
        /// </summary>
        object  g_data_in;
        object  g_data_out;
        /// <summary>
        /// Error text of a replayed login; it becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        string  g_Txterror;
        /// <summary>
        /// Endpoint from the last Set_Appserver call, reused by InicializaServer to build a fresh
        /// channel.
        /// </summary>
        string g_serverAddress;
        string g_serviceName;

        /// <summary>
        /// COM needs a public parameterless constructor to create the object by ProgId; the channel
        /// is set up later by Set_Appserver.
        /// </summary>
        public KAcMcofu()
		{

		}

        /// <summary>
        /// Fixed text appended to the exception type name when a call times out, or loses its
        /// connection without being retried.
        /// </summary>
        string Message= "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region METODO QUE INICIALIZA SERVER
        /// <summary>
        /// Rebuilds the channel with the stored endpoint, then replays the stored login on the new
        /// session. Only a login result of 1 throws, with the server's error text. Any other
        /// result, including the 0 that ProgramLogin returns when its own call fails to
        /// communicate, lets the caller go on to retry on the new channel.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_serverAddress, g_serviceName);
            int res = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (res == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        #endregion

        #region METODO QUE INICIALIZA APPSERVER
        /// <summary>
        /// Stores the endpoint before building the channel, so later reconnects reuse it; com is
        /// then replaced by the Channel of a ServiceWrapper for this address and service name.
        /// </summary>
        public void Set_Appserver(string serverAddress, string serviceName)
        {
            g_serverAddress = serverAddress;
            g_serviceName = serviceName;
            // The old channel is aborted, not closed, as Close throws on a faulted channel that a
            // reconnect swaps out.
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<KAcMcofuBD.ServiceReference.IKAcMcofuWCF>(serverAddress, serviceName).Channel;
        }
        #endregion

        #region CONTRATO DATASNAP

        #region METODO GetRecords

        /// <summary>
        /// Adapts the DataSnap GetRecords call. A null CommandText becomes an empty string, and
        /// Params is always sent as an object[]: DBNull becomes {""}, a single value 5 becomes {5},
        /// and an existing array is sent as is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            Object[] Param;
            if (Params is Object[] && (!(Params is DBNull)))
                Param = (Object[])Params;
            else
            {
                Param = new Object[1];
                Param[0] = Params;
            }
            try
            {
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                // The array the service hands back through Param is not passed on: the caller's
                // Params is reset to an empty string, while RecsOut and OwnerData do come back.
                Params = "";
                return obj;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The read is repeated once with the same arguments. This retry lies outside the
                // try, so a second failure reaches the COM caller as the original exception type.
                InicializaServer();
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                // Unlike in AS_ApplyUpdates, a timeout here is also followed by a reconnect and
                // one repeated read.
                InicializaServer();
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Param, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception e)
            {
                // Any other failure is reported as the exception's full type name joined directly
                // to its message, with no separator.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }
        #endregion

        #region METODO AS_ApplyUpdates

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which reaches the COM caller as a Null
                // variant.
                if (obj == null) return DBNull.Value;
                return obj;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection is retried once after reconnecting, with the same Delta.
                InicializaServer();
                Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null) return DBNull.Value;
                return obj;
            }
            catch (TimeoutException err)
            {
                // The server may have applied the Delta before the timeout, so it is not sent again.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region METODO AS_DataRequest

        /// <summary>
        /// Data must be an object[], DBNull or null, and DBNull is sent as {""}. Any other type
        /// throws InvalidCastException before the try, so that error is not wrapped in a
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] Params;
            if (!(Data is DBNull))
                Params = (Object[])Data;
            else
            {
                Params = new Object[1];
                Params[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Params);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // Reconnects and repeats the request once; a timeout is reported without
                // reconnecting.
                return com.AS_DataRequest(ProviderName, Params);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region METODO AS_GetProviderNames

        /// <summary>
        /// A lost connection triggers one reconnect and retry; a timeout produces only an error.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region METODO AS_GetParams

        /// <summary>
        /// OwnerData travels both ways; this call follows the same retry rule as
        /// AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region METODO AS_RowRequest

        /// <summary>
        /// Row and RequestType are forwarded unchanged, with one retry after a lost connection.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region METODO AS_Execute

        /// <summary>
        /// Params is passed through as given, without being wrapped in an array. Unlike the other
        /// AS_ calls, a lost connection here is not retried and the channel is not rebuilt; it
        /// becomes a COMException carrying the WCF message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #endregion

        #region METODO PROGRAM LOGIN

        /// <summary>
        /// Keeps p_data_in before the cast, so InicializaServer can repeat this login later.
        /// p_data_in must be an object[] or null; a failed cast becomes a COMException carrying
        /// only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                Object[] _datain = (object[])p_data_in;
                Object[] _dataout;
                int res = com.ProgramLogin(_datain, out _dataout, out p_txtError);
                p_data_out = _dataout;
                return res;
            }
            catch (System.ServiceModel.FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }            
            catch (System.ServiceModel.CommunicationException e)           
            {
                // Connection failures and timeouts do not throw here. The result is 0, p_data_out
                // is the integer 0 and p_txtError holds the exception message, so callers must
                // check p_txtError as well as the result.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException f)
            {
                p_data_out = 0;
                p_txtError = f.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

        }
        #endregion

        #region METODO GENERIC

        /// <summary>
        /// DBNull input is sent as {""}. Any other value is cast to object[] before the try, so a
        /// wrong type throws an unwrapped InvalidCastException. Lost connections and timeouts are
        /// not retried; both report the type name followed by Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] _datain;
            if (pDataIN is DBNull)
            {
                _datain = new object[1];
                _datain[0] = "";
            }
            else
            {
                _datain = (object[])pDataIN;
            }       
          

            try
            {
                Object[] _dataout;
                int res = com.Generic(_datain, out _dataout);
                pDataOUT = _dataout;
                return res;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        
        #region METODO PARA BUSCAR FECHA DEL SERVER
        /// <summary>
        /// This call and the four after it neither reconnect nor retry. Their error texts, like
        /// those of EjecutarSQL, put two spaces between the type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try            
            {
                return com.BuscarFechaServidor();
            } 
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }            
        }
        #endregion

        #region METODO PARA ACTUALIZAR SALIDAS
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }            
        }
        #endregion

        #region METODO PARA BUSCAR PROGRAMA
        /// <summary>
        /// The cast happens inside the try, so a wrong input type becomes a COMException; the
        /// service's output array is returned as an Object through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                Object[] _arrprograma = (object[])pArrPrograma;
                Object[] _dataout;
                com.BuscarPathProgramaArreglo(_arrprograma, pStParams, pStTipUsua, pStCodUsua, out _dataout);
                pDataOUT = _dataout;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }           
        }
        #endregion

        #region METODO PARA GENERAR RMT
        /// <summary>
        /// Returns the service's integer result unchanged.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                Object[] _datain = (object[])pDataIN;
                return com.GenerarRMT(_datain);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region METODO PARA ASIGNAR EMPRESA
        /// <summary>
        /// Nothing is returned, so success shows only as the absence of an exception.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] _datain = (object[])pDataIN;
                com.AsignaEmpresa(_datain);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region METODO PARA EJECUTAR SQL
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                Object[] _datain = (object[])pDataIN;
                Object[] _dataout;
                int res = com.EjecutarSQL(_datain, out _dataout, out pStError);
                pDataOUT = _dataout;
                return res;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After the reconnect the input is cast again, because the _datain from the try
                // block is out of scope here, and the request is sent once more. This retry is
                // outside the try, so a second failure is not wrapped.
                InicializaServer();
                Object[] _datain = (object[])pDataIN;
                Object[] _dataout;
                int res = com.EjecutarSQL(_datain, out _dataout, out pStError);
                pDataOUT = _dataout;
                return res;
            }
            catch (TimeoutException err)
            {
                // The server may still be executing the statement, so it is not sent again.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        private void OnChannelFaulted(Object sender, EventArgs e)
        {            
        }

        /// <summary>
        /// A faulted channel is aborted; a channel in any other state is closed, which ends the WCF
        /// session gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

    }
}
