/*
 * Supplies two strings: the domain name and a lost-password URL.
 */
namespace Shared.Interfaces
{
    public interface IDomainSettings
    {
        string GetDomainName();
        string GetLostPasswordUrl();
    }
}
