/*
 * Runs one pass over the client's calls against the server named on the command line (server,
 * port, user, password). It logs in, and if the login result is nonzero it disposes the client and
 * stops. Otherwise it stores a packet for the provider Clientes, reads it back, lists the provider
 * names and calls Generic, BuscarFechaServidor and EjecutarSQL, printing each result.
 */
using System;
using System.Text;
using KNmRPDosBD;

// Does what the desktop program does through COM: usage: Example.exe <server> <port> <user> <password>
public static class Program
{
    public static void Main(string[] args)
    {
        var server = new KNmRPDos();
        server.Set_Appserver(args[0], args[1]);

        object dataOut;
        string error;
        int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + login + " " + error);
        if (login != 0)
        {
            server.Dispose();
            return;
        }

        int errorCount, recsOut;
        object ownerData = "", param = DBNull.Value;
        server.AS_ApplyUpdates("Clientes", Encoding.UTF8.GetBytes("packet of Clientes"), 0, out errorCount, ref ownerData);
        Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errors");
        // The reply is cast to byte[] and decoded as UTF-8, the same encoding used for the packet
        // sent above.
        var packet = (byte[])server.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref param, ref ownerData);
        Console.WriteLine("AS_GetRecords: " + recsOut + " " + Encoding.UTF8.GetString(packet));
        Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());

        int generic = server.Generic(new object[] { "Generic", 1 }, out dataOut);
        Console.WriteLine("Generic: " + generic + " " + string.Join(", ", (object[])dataOut));
        Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        int sql = server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error);
        Console.WriteLine("EjecutarSQL: " + sql + " " + string.Join(", ", (object[])dataOut) + " " + error);

        server.Dispose();
    }
}
