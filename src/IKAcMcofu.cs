/*
 * Declares the COM-visible contract, under a fixed interface GUID, that KAcMcofu implements. Array
 * arguments are typed Object, and KAcMcofu casts them to object[] before calling the service.
 */
using System;
using System.Runtime.InteropServices;

namespace KAcMcofuBD
{
    [ComVisible(true)]
    [Guid("3D1CA2FC-21FF-4731-B937-83BF943C90D5")]
    public interface IKAcMcofu
    {
        /// <summary>
        /// Must be called before the other members, because it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string serverAddress, string serviceName);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}
