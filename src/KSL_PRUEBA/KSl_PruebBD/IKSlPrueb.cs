/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients reach the
 * server operations. Its parameters are typed as object so COM variants can carry the arrays the
 * implementation casts.
 */
using System;
using System.Runtime.InteropServices;

namespace KSlPruebBD
{
    [GuidAttribute("8885CD6F-93B5-4CA1-B86C-9DCE7826DB0C")]
    [ComVisible(true)]
    public interface IKSlPrueb
    {
        /// <summary>
        /// The other members fail until this has run, because the implementation builds its service
        /// channel here.
        /// </summary>
        void Set_Appserver(string address, string service);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
