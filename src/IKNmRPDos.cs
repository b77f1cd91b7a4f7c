/*
 * Declares the COM-visible operations a COM client calls on this component: login, generic calls,
 * server date, program paths, SQL execution and related requests, passing arrays and results as
 * loosely typed object values.
 */
using System;
using System.Runtime.InteropServices;



namespace KNmRPDosBD
{
    [ComVisible(true)]
    [Guid("0E3E84F0-E687-4515-930B-B58AD5E260DC")]
    public interface IKNmRPDos
    {
        /// <summary>
        /// Call this first: the implementing class opens its service channel here, and its other
        /// methods use that channel.
        /// </summary>
        void Set_Appserver(string server, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
       
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                       out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
