// MailServiceStandIn: a stand-in for the e-mail service and its OAuth2 token server, which cannot
// be had on these machines. It delivers nothing: each mail is written to the outbox folder.
namespace MailServiceStandIn;

internal static class Program
{
    private static void Main(string[] args) => MailServer.Build(args).Run();
}
