/*
 * Exposes a remote WCF service to COM clients. Each public method converts its variant arguments
 * to the object arrays the service contract expects, calls the matching operation on the channel
 * in com, and turns failures into COMException. Set_Appserver must run first to build the channel,
 * then ProgramLogin, which records the login input. InicializaServer replays that input with the
 * saved endpoint to rebuild the channel after a communication or timeout failure, and some methods
 * then retry once. Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KSlPruebBD
{
    /// <summary>
    /// Registered for COM under this class GUID and ProgId. AutoDual generates a class interface
    /// for early and late binding, alongside IKSlPrueb and Midas.IAppServer.
    /// </summary>
    [Guid("F1E3618C-46D2-40C0-9D3E-48E7822784BA")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KSlPruebBD.KSlPrueb")]
    public class KSlPrueb : IKSlPrueb, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Spanish text telling the user the inactivity time was exceeded and to log in again.
        /// Several methods append it to the exception type name when reporting communication or
        /// timeout errors.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs, so any earlier call fails with a NullReferenceException
        /// that comes back wrapped in a COMException. The channel is replaced on each reconnect.
        /// </summary>
        private ServiceReference.IKSlPruebWCF com;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so InicializaServer can log in again with the
        /// same data.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Endpoint values saved by Set_Appserver so InicializaServer can rebuild the channel on
        /// its own.
        /// </summary>
        private string g_address;
        private string g_service;

        /// <summary>
        /// Leaves com unset, so Set_Appserver has to be called before any service method works.
        /// </summary>
        public KSlPrueb()
        {
        }

        /// <summary>
        /// Builds a new channel to the saved endpoint and repeats the login with the saved input. A
        /// result of 1 makes this throw with the error text, whether it comes from ProgramLogin's
        /// failure handling or from the service. Callers run this inside a catch block, so anything
        /// it throws leaves their method directly and skips their later catch clauses.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(this.g_address, this.g_service);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its clause must come first;
            // the reverse order does not compile.
            try
            {

                object obj2 = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj2 == null)
                {
                    // A null result becomes DBNull.Value so the COM caller gets a Null variant
                    // rather than an empty one.
                    return DBNull.Value;
                }
                return obj2;
            }
            catch (FaultException exception)
            {
                // Faults raised by the service are passed on with their message only.
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the call once; if the repeat fails, its exception leaves
                // this method unwrapped.
                this.InicializaServer();
                object obj3 = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj3 == null)
                {
                    return DBNull.Value;
                }
                return obj3;
            }
            catch (TimeoutException exception3)
            {
                // Reconnects so the next call has a fresh channel, but this call is not repeated.
                // The caller gets the type name followed directly by Message.
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception2)
            {
                // Type name and message are joined with no separator.
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Normalizes arguments first: a null CommandText and a DBNull Params both become empty
        /// strings, and a Params that is not an object array is wrapped in a one-element array. For
        /// example, Params = 7 is sent as {7}, DBNull as {""}, and an object[] as it is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] objArray = null;
            if ((Params is object[]) && !(Params is DBNull))
            {
                objArray = (object[])Params;
            }
            else
            {
                objArray = new object[1];
                objArray[0] = Params;
            }
            try
            {
                object obj2 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                // Params is set to an empty string on each successful return, so values the
                // service writes back into objArray do not reach the COM caller.
                Params = "";
                return obj2;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Here both communication and timeout failures reconnect and repeat the call once
                // with the same normalized arguments. A second failure leaves the method
                // unwrapped.
                this.InicializaServer();
                object obj3 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return obj3;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object obj4 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return obj4;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Any Data other than DBNull is cast to object[] before the try block, so a non-array
        /// value throws InvalidCastException without being turned into a COMException. DBNull is
        /// sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objArray;
            if (!(Data is DBNull))
            {
                objArray = (object[])Data;
            }
            else
            {
                objArray = new object[1];
                objArray[0] = "";
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // A communication failure reconnects and repeats once; a timeout is only reported,
                // without reconnecting.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest, with no arguments to convert.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so the service's changes to it reach the caller.
        /// Errors are handled as in AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData are passed as received, with no DBNull or array conversion. Errors are
        /// handled as in AS_GetProviderNames.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Never reconnects or retries: each failure, a lost connection included, is reported as a
        /// COMException. The channel is rebuilt only by a later reconnecting call or by
        /// Set_Appserver.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Records the endpoint and replaces com with the Channel of a new ServiceWrapper.
        /// InicializaServer calls this with the saved values to reconnect.
        /// </summary>
        public void Set_Appserver(string address, string service)
        {
            this.g_address = address;
            this.g_service = service;
            this.com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKSlPruebWCF>(address, service).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region CAMBIOS
        /// <summary>
        /// Stores p_data_in first, so InicializaServer can replay it even if this call fails.
        /// Communication and timeout failures do not throw: they return 1, set p_data_out to the
        /// boxed integer 0 and put the message in p_txtError, which is what InicializaServer
        /// checks. A non-array p_data_in raises InvalidCastException, which is reported through the
        /// last catch.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                this.g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int num = this.com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return num;
            }
            catch (System.ServiceModel.FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 1;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 1;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.Message);
            }
        }


        /// <summary>
        /// DBNull is sent as {""}, and anything else is cast before the try, as in AS_DataRequest.
        /// No failure here reconnects.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] objArray;
            if (pDataIN is DBNull)
            {
                objArray = new object[1];
                objArray[0] = "";
            }
            else
            {
                objArray = (object[])pDataIN;
            }
            try
            {
                object[] objArray2;
                int num = this.com.Generic(objArray, out objArray2);
                pDataOUT = objArray2;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime unchanged. Errors put two spaces between the type name
        /// and the text, and no failure triggers a reconnect.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }


        /// <summary>
        /// Forwards the code string as received, with the same error handling as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }


        /// <summary>
        /// The cast of pArrPrograma is inside the try, so a non-array argument becomes a
        /// COMException naming InvalidCastException. pDataOUT is assigned only after the call
        /// succeeds.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] objArray;
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out objArray);
                pDataOUT = objArray;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// The input must be an object array; the service's integer result is returned as is.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Uses the same conversion and error handling as GenerarRMT, and returns no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Communication and timeout failures both reconnect and repeat the call once with the same
        /// input. A failure in InicializaServer or in the repeat leaves the method unwrapped.
        /// pStError is filled by the service call.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] objArray;
                int num = this.com.EjecutarSQL((object[])pDataIN, out objArray, out pStError);
                pDataOUT = objArray;
                return num;
            }
            catch (FaultException fException)
            {
                throw new COMException(fException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object[] objArray;
                int num = this.com.EjecutarSQL((object[])pDataIN, out objArray, out pStError);
                pDataOUT = objArray;
                return num;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object[] objArray;
                int num = this.com.EjecutarSQL((object[])pDataIN, out objArray, out pStError);
                pDataOUT = objArray;
                return num;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Aborts a faulted channel because Close on a faulted WCF channel throws; otherwise closes
        /// it. The casts rely on the channel proxy implementing IClientChannel, as WCF channel
        /// proxies do. Does nothing before Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }

        #endregion Fin IDisposable
    }
}
