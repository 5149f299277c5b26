/*
 * Declares the COM-visible operations that KNmSappl implements. Parameters are typed object rather
 * than object[] so COM callers can pass arrays as variants; the implementation casts them to the
 * service contract's array types.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmSapplBD
{
    /// <summary>
    /// Fixed interface identifier that registered COM clients bind to.
    /// </summary>
    [Guid("88D98BE9-AB3B-4FAC-8068-B0C32E9A5BAF")]
    [ComVisible(true)]
    public interface IKNmSappl
    {
        void Set_Appserver(string servidor, string puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
