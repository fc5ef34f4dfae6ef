// Stand-in for the reports mail server that ErrorHandler mails its log file to, on the served SmtpServer package:
// it listens on 127.0.0.1 on a free port, offers STARTTLS with a self-signed certificate made when it starts,
// asks for no login and keeps every message it receives (sender, recipients, raw message) for the host to read.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.ComponentModel;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

public static class ReportsMailServer
{
    public const string Address = "127.0.0.1";
    public static int Port { get; private set; }
    public static X509Certificate2 Certificate { get; private set; }
    public static List<(string from, string[] to, string raw)> Received { get; } = new List<(string, string[], string)>();

    /// <summary>Starts the server once per process; later calls leave it running.</summary>
    public static void Start()
    {
        if (Port != 0) return;
        using (var rsa = RSA.Create(2048))
            Certificate = new CertificateRequest("CN=" + Address, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var options = new SmtpServerOptionsBuilder().ServerName(Address)
            .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, Port)).Certificate(Certificate)).Build();
        var services = new ServiceProvider();
        services.Add(new Store());
        _ = new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);
    }

    class Store : MessageStore
    {
        public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
            ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            lock (Received)
                Received.Add((transaction.From.AsAddress(), transaction.To.Select(t => t.AsAddress()).ToArray(), Encoding.UTF8.GetString(buffer.ToArray())));
            return Task.FromResult(SmtpResponse.Ok);
        }
    }
}
