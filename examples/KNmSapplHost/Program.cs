// Does the part of the Delphi MIDAS client that creates KNmSapplBD.KNmSappl: logs in, reads the
// server's date, and writes and reads back one record of a provider through Midas.IAppServer.
using System;
using System.Text;
using KNmSapplBD;

namespace KNmSapplHost
{
    class Program
    {
        static void Main(string[] args)
        {
            KNmSappl appserver = new KNmSappl();
            // args are server, port, user and password in that order; with fewer than four an
            // IndexOutOfRangeException ends the program.
            appserver.Set_Appserver(args[0], args[1]);
            object dataOUT;
            string txtError;
            int retorno = appserver.ProgramLogin(new object[] { args[2], args[3] }, out dataOUT, out txtError);
            Console.WriteLine("ProgramLogin: " + retorno);
            // 1 is the rejected-login code; txtError then carries the server's message.
            if (retorno == 1)
            {
                Console.WriteLine(txtError);
                return;
            }
            Console.WriteLine("BuscarFechaServidor: " + appserver.BuscarFechaServidor());
            // Provider calls go through Midas.IAppServer, as the MIDAS client makes them.
            Midas.IAppServer midas = appserver;
            int errores, registros;
            object owner = "", parametros = DBNull.Value;
            midas.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("0001;Ana Pérez"), 0, out errores, ref owner);
            Console.WriteLine("AS_ApplyUpdates: errores " + errores);
            object datos = midas.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner);
            Console.WriteLine("AS_GetRecords: " + registros + " registro(s): " + Encoding.UTF8.GetString((byte[])datos));
            Console.WriteLine("AS_GetProviderNames: " + midas.AS_GetProviderNames());
            appserver.Dispose();
        }
    }
}
