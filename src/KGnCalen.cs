/*
 * Exposes to COM clients a proxy that forwards the AS_ provider calls and the IKGnCalen operations
 * over a WCF channel to the IKGnCalenWCF service, and turns WCF errors into COMException.
 * Set_Appserver must run first, since it creates the channel and records the connection values.
 * ProgramLogin and AsignaEmpresa also record their payloads. When some calls hit a communication
 * failure or a timeout, InicializaServer uses that stored state to build a new channel, log in
 * again and reselect the company, and the call is then sent once more. Which failures are retried
 * differs from method to method.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;
using KGnCalenBD.ServiceReference;

namespace KGnCalenBD
{
    /// <summary>
    /// Registered for COM with an auto-dual class interface, so both late-bound and early-bound
    /// clients can call the public members, including the AS_ provider methods that IKGnCalen does
    /// not declare.
    /// </summary>
    [ComVisible(true)]
    [Guid("B94D3C2C-858D-4318-9BAA-FF4DAEE03C55")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnCalenBD.KGnCalen")]
    public class KGnCalen : IKGnCalen, IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel created by Set_Appserver and replaced on each reconnect. It is null
        /// until Set_Appserver runs, so a call made before that fails with a
        /// NullReferenceException, which the general catch turns into a COMException.
        /// </summary>
        private KGnCalenBD.ServiceReference.IKGnCalenWCF com;
        /// <summary>
        /// Login payload from the last ProgramLogin call, stored before the call is attempted.
        /// InicializaServer replays it on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the login output when InicializaServer logs in again.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Holds the last company payload so that InicializaServer can select it again on a new
        /// channel.
        /// </summary>
        private object g_empresa;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_txtError;
        /// <summary>
        /// Connection values passed to Set_Appserver, kept so that InicializaServer can build an
        /// identical channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// On a communication failure it reconnects and retries once. A second failure is not
        /// caught here and reaches COM as an unwrapped exception. On a timeout it reconnects but
        /// does not resend, because the server may already have applied the Delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        { 
            try
            {
                object oRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is replaced by DBNull.Value, which COM interop marshals as a Null
                // variant instead of Empty.
                if (oRes == null)
                    return DBNull.Value;
                else
                    return oRes;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // ahead of the CommunicationException one. A server-side fault passes its message
                // through without reconnecting.
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The reconnect rebuilds the channel and restores login and company. If that
                // relogin returns 1, the COMException from InicializaServer leaves this catch and
                // the retry is never sent.
                InicializaServer();
                object oRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRes == null)
                    return DBNull.Value;
                else
                    return oRes;
            }
            catch (TimeoutException Ex)
            {
                InicializaServer();
                // For example, the COM error text is "System.TimeoutException" immediately
                // followed by MensajeInactividad, with no separator.
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }

            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // The service receives an empty string instead of a null command text.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull parameter set becomes an empty string, which is then wrapped below as the
            // one-element array {""}.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] arrIn;

            // The contract takes object[], so an existing array is passed as is and a single value
            // is wrapped. For example, Params = 5 is sent as {5}.
            if (Params is object[] && !(Params is DBNull))
            {
                arrIn = (object[])Params;
            }
            else
            {
                arrIn = new object[1];
                arrIn[0] = Params;
            }



            try
            {
                object oRes=com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrIn, ref OwnerData);
                // Params is reset to an empty string after a successful call, so the caller never
                // gets back the array the service returned through arrIn.
                Params = "";
                return oRes;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object oRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrIn, ref OwnerData);
                Params = "";
                return oRes;
            }
            catch (TimeoutException)
            {
                // A timeout is retried once after reconnecting, the same way as a communication
                // failure.
                InicializaServer();
                object oRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrIn, ref OwnerData);
                Params = "";
                return oRes;
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] arrIn;
            // Data must be DBNull or an object[]. This cast runs before the try, so any other
            // non-null value raises an InvalidCastException without a COMException wrapper. DBNull
            // is sent as {""}.
            if (!(Data is DBNull))
            {
                arrIn = (object[])Data;
            }
            else
            {
                arrIn = new object[1];
                arrIn[0] = "";
            }

            try
            {

                return com.AS_DataRequest(ProviderName, arrIn);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // Retried once on the new channel. A timeout is not retried and does not
                // reconnect.
                return com.AS_DataRequest(ProviderName,arrIn);
            }
            catch (TimeoutException Ex)
            {
                // The text is the type name followed by the fixed MensajeInactividad, not the
                // exception's own text.
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }


        }

        public object AS_GetProviderNames()
        {
            
            try
            {
                
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // Only communication failures are retried here. A timeout is reported through
                // MensajeInactividad instead.
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Ex)
            {
                // With no reconnect on timeout, the next call still uses the same channel.
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        /// <summary>
        /// Same pattern as AS_GetProviderNames: one retry after a reconnect on a communication
        /// failure, and no reconnect on a timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            
            try
            {
                
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            
            try
            {
                
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            
            try
            {
                
                com.AS_Execute(ProviderName, CommandText, ref  Params, ref  OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                // Unlike the other AS_ methods, a communication failure is neither reconnected nor
                // retried. Only its message reaches the caller, without the type name.
                throw (new COMException(Ex.Message));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        public int ProgramLogin(
                                    object p_data_in,
                                    out object p_data_out,
                                    out string p_txtError)
        {

            try
            {
                // Stored before the call, so even a payload whose login fails is what
                // InicializaServer replays later.
                g_data_in = p_data_in;

                // p_data_in must be an object[]. The cast is inside the try, so any other type is
                // reported as a COMException carrying only the cast error message.
                object[] arrIn = (object[])p_data_in;
                object[] arrRes;
                int intRes= com.ProgramLogin(arrIn, out arrRes, out p_txtError);
                p_data_out = arrRes;

                return intRes;

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {

                // Transport failures do not throw. The method returns 0 with the message in
                // p_txtError and p_data_out set to a boxed 0, so a result of 0 alone does not show
                // that the call reached the server.
                p_data_out =0;
                p_txtError = Ex.Message;
                return  0;
            }
            catch (TimeoutException Ex)
            {
                p_data_out = 0;
                p_txtError = Ex.Message;
                return 0;
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.Message));
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrpDataIN;

            // DBNull is sent as {""}. Any other non-null value must be an object[], and this cast
            // runs before the try, so a wrong type raises an unwrapped InvalidCastException.
            if (pDataIN is DBNull)
            {
                 arrpDataIN = new object[1];
                arrpDataIN[0] = "";
            }
            else
         
            {
                arrpDataIN = (object[])pDataIN;
            }

            try
            {

                object[] arrpDataOUT;

                int intRes=com.Generic(arrpDataIN, out arrpDataOUT);

                pDataOUT = arrpDataOUT;

                return intRes;

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                // No reconnect happens here. Communication failures and timeouts both report the
                // fixed MensajeInactividad.
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + Ex.Message));
            }
        }

        /// <summary>
        /// Not retried on a dropped connection. All transport errors report MensajeInactividad.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            try
            {

                return com.BuscarFechaServidor();

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                // This method and the ones after it put two spaces between the type name and the
                // text, for example "System.ServiceModel.CommunicationException" followed by two
                // spaces and MensajeInactividad.
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Forwarded once with no reconnect, and any failure surfaces as a COMException.
                com.ActualizarSalidas(pStCodProg);
                
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma,string pStParams,string pStTipUsua,string pStCodUsua,  out object pDataOUT)
        {
            try
            {
                object[] arrpDataIN;

                // The cast sits inside the try, so a non-array argument becomes a COMException
                // whose text starts with System.InvalidCastException.
                arrpDataIN = (object[])pArrPrograma;


                object[] arrpDataOUT;

                com.BuscarPathProgramaArreglo(arrpDataIN,  pStParams,  pStTipUsua, pStCodUsua, out arrpDataOUT);

                pDataOUT = arrpDataOUT;

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arrpDataIN;

                arrpDataIN = (object[])pDataIN;

                // The service's integer result is returned unchanged. As in the methods above, a
                // dropped connection is not retried.
                return com.GenerarRMT(arrpDataIN);

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }

        /// <summary>
        /// Company selection is kept in the server session, so InicializaServer selects it again
        /// when the channel is rebuilt on reconnect.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrpDataIN;

                arrpDataIN = (object[])pDataIN;

                com.AsignaEmpresa(arrpDataIN);
                // Saved only after the service accepts it, so a rejected company is never replayed
                // by InicializaServer.
                g_empresa = pDataIN;

                return;

            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException Ex)
            {
                // No reconnect happens here, which also keeps InicializaServer from recursing when
                // it calls this method on a new channel.
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (TimeoutException Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + MensajeInactividad));
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }

        /// <summary>
        /// Retried once after a reconnect on a communication failure or timeout. The statement may
        /// therefore run twice if the first attempt reached the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrpDataIN;

                arrpDataIN = (object[])pDataIN;
                object[] arrpDataOUT;

                int intRes = com.EjecutarSQL(arrpDataIN, out arrpDataOUT, out pStError);

                pDataOUT = arrpDataOUT;

                

                return intRes;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw (new COMException(Ex.Message));
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // If InicializaServer or the second call fails, that exception leaves the method
                // directly. The catch blocks below apply only to the first attempt.
                InicializaServer();
                
                {
                    object[] arrpDataIN;

                    arrpDataIN = (object[])pDataIN;
                    object[] arrpDataOUT;

                    int intRes = com.EjecutarSQL(arrpDataIN, out arrpDataOUT, out pStError);

                    pDataOUT = arrpDataOUT;

                    return intRes;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();

                {
                    object[] arrpDataIN;

                    // pDataIN is cast again because the locals declared in the try block are out
                    // of scope here.
                    arrpDataIN = (object[])pDataIN;
                    object[] arrpDataOUT;

                    int intRes = com.EjecutarSQL(arrpDataIN, out arrpDataOUT, out pStError);

                    pDataOUT = arrpDataOUT;



                    return intRes;
                }
            }
            catch (Exception Ex)
            {
                throw (new COMException(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }


        /// <summary>
        /// Fixed Spanish message shown to COM users when a call fails on transport or times out. It
        /// is appended to the exception type name.
        /// </summary>
        string MensajeInactividad= "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Reintentar conexion al servidor si se cae la conexion
        /// </summary>
        private void InicializaServer()
        {
            // A new channel starts a new server session, because the contract requires sessions.
            // Login and then company therefore have to be replayed in this order.
            Set_Appserver(g_valueA, g_valueB);
            // Only a result of 1 aborts the reconnect. ProgramLogin returns 0 on its own transport
            // failures, so those do not stop the reconnect here, and the caller goes on to retry.
            if (ProgramLogin(g_data_in, out g_data_out, out g_txtError)==1){
                throw new COMException(g_txtError);
            }
            // Skipped until AsignaEmpresa has succeeded at least once.
            if (g_empresa != null)
            {
                AsignaEmpresa(g_empresa);
            }
        }

        public void Set_Appserver(string valueA,string valueB)
        {

            // Stored before the channel is built, so that InicializaServer reuses the same values.
            g_valueA = valueA;
            g_valueB = valueB;

            com = (new ServiceWrapper<IKGnCalenWCF>(valueA, valueB)).Channel;
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel must be aborted because calling Close on it throws. A
                // healthy channel is closed gracefully.
                if (((System.ServiceModel.IClientChannel)com).State ==
                   System.ServiceModel.CommunicationState.Faulted)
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
