using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRPDosBD;
using KNmRPDosWCF;
using Xunit;

public class KNmRPDosTests : IDisposable
{
    private readonly int port;
    private ServiceHost host;
    private readonly KNmRPDos server = new KNmRPDos();

    public KNmRPDosTests()
    {
        // Port 0 makes the OS choose a free port. The listener is stopped at once so that the host
        // can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        OpenHost();
        server.Set_Appserver("localhost", port.ToString());
    }

    private void OpenHost()
    {
        host = Program.OpenHost(port.ToString());
    }

    private void DropConnection()
    {
        host.Abort();
        OpenHost();
    }

    private void Login()
    {
        object dataOut;
        string error;
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
    }

    // The stand-in writes one line per call with what it received: the only trace of a void call.
    private string ServerLog(Action call)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { call(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    public void Dispose()
    {
        host.Abort();
    }

    [Fact]
    public void ProgramLogin_AnswersTheServersResultAndData_OrItsRefusal()
    {
        object dataOut;
        string error;
        Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
        Assert.Equal("The user and the password are required", error);

        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);
    }

    [Fact]
    public void AS_ApplyUpdates_KeepsThePacket_AndANullReplyComesBackAsDBNull()
    {
        Login();
        int errorCount, recsOut;
        object ownerData = "", param = DBNull.Value;
        var packet = new byte[] { 1, 2, 3 };

        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Apply", packet, 0, out errorCount, ref ownerData));
        Assert.Equal(0, errorCount);
        Assert.Equal(packet, server.AS_GetRecords("Apply", -1, out recsOut, 0, "", ref param, ref ownerData));
        Assert.Equal(1, recsOut);
    }

    [Fact]
    public void AS_GetRecords_SendsDBNullAsEmpty_AndClearsTheCallersParams()
    {
        Login();
        int recsOut;
        object ownerData = "", param = DBNull.Value;

        // No packet is stored under "None", so this null reply stays null and RecsOut is 0. The
        // caller's DBNull.Value param is expected to come back as "".
        Assert.Null(server.AS_GetRecords("None", -1, out recsOut, 0, null, ref param, ref ownerData));
        Assert.Equal(0, recsOut);
        Assert.Equal("", param);

        // A non-DBNull param such as 7 is also expected to be cleared to "".
        param = 7;
        server.AS_GetRecords("None", -1, out recsOut, 0, "SELECT", ref param, ref ownerData);
        Assert.Equal("", param);
    }

    [Fact]
    public void TheOtherProviderCalls_ReachTheServer()
    {
        Login();
        int errorCount;
        object ownerData = "owner", param = "p";
        server.AS_ApplyUpdates("Names", new byte[] { 1 }, 0, out errorCount, ref ownerData);

        Assert.Contains("Names", ((string)server.AS_GetProviderNames()).Split(','));
        Assert.Equal("owner", server.AS_GetParams("Names", ref ownerData));
        Assert.Equal("row", server.AS_RowRequest("Names", "row", 1, ref ownerData));
        Assert.Equal("data", server.AS_DataRequest("Names", new object[] { "data" }));
        Assert.Equal("", server.AS_DataRequest("Names", DBNull.Value));
        Assert.Contains("AS_Execute(Names, EXEC, p)", ServerLog(() => server.AS_Execute("Names", "EXEC", ref param, ref ownerData)));
    }

    [Fact]
    public void Generic_EchoesTheData_AndSendsDBNullAsEmpty()
    {
        Login();
        object dataOut;
        Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOut));
        Assert.Equal(new object[] { "a", "b" }, (object[])dataOut);

        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, (object[])dataOut);
    }

    [Fact]
    public void BuscarFechaServidor_AnswersTheServersDate()
    {
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_AndAsignaEmpresa_ReachTheServer()
    {
        Login();
        Assert.Contains("ActualizarSalidas(PRG01)", ServerLog(() => server.ActualizarSalidas("PRG01")));
        Assert.Contains("AsignaEmpresa(E1)", ServerLog(() => server.AsignaEmpresa(new object[] { "E1" })));
    }

    [Fact]
    public void BuscarPathProgramaArreglo_AnswersTheServersPaths()
    {
        Login();
        object dataOut;
        server.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "U", "ana", out dataOut);
        Assert.Equal(new object[] { "PRG01", "PRG02" }, (object[])dataOut);
    }

    [Fact]
    public void GenerarRMT_AnswersTheServersResult()
    {
        Login();
        Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void EjecutarSQL_AnswersTheServersData()
    {
        Login();
        object dataOut;
        string error;
        Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
        Assert.Equal("", error);
    }

    [Fact]
    public void AServerFault_ReachesTheCallerAsACOMException()
    {
        object dataOut;
        var error = Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
        Assert.Equal("Generic: the session has not logged in", error.Message);
    }

    [Fact]
    public void AfterADroppedConnection_TheRetryingCallsLogInAgain_AndTheOthersReportIt()
    {
        Login();
        object dataOut, ownerData = "", param = "";
        string error;
        int count;

        // Under Mono the first call after a drop fails with a TimeoutException; later calls on the
        // same channel fail otherwise, so each case starts from a fresh drop of a live channel.
        DropConnection();
        // The new session has not logged in, so a success here means the client logged in again
        // and retried the call.
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Dropped", new byte[] { 1 }, 0, out count, ref ownerData));
        DropConnection();
        Assert.Equal(new byte[] { 1 }, server.AS_GetRecords("Dropped", -1, out count, 0, "", ref param, ref ownerData));
        DropConnection();
        Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));

        DropConnection();
        // Generic is expected not to retry after a drop, but to fail with a COMException carrying
        // this message text.
        Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut)).Message);

        // A new channel and a new login are set up so that the next drop again cuts a live
        // session.
        server.Set_Appserver("localhost", port.ToString());
        Login();
        DropConnection();
        // AS_Execute is also expected to report the drop as a COMException instead of retrying.
        Assert.Throws<COMException>(() => server.AS_Execute("P", "", ref param, ref ownerData));

        server.Set_Appserver("localhost", port.ToString());
        Login();
        DropConnection();
        // ProgramLogin after a drop is expected to return 0 while still putting some text in
        // error.
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        Assert.NotEmpty(error);
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        Login();
        server.Dispose();
        object dataOut;
        // After Dispose, a call is expected to fail with a COMException whose message names
        // ObjectDisposedException.
        Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut)).Message);
    }
}
