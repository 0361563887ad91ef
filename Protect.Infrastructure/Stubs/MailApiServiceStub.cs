/*
 * Accepts every recipient and attachment without storing them and sends nothing. Both send methods
 * return 0, and the last error is an empty string.
 */
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Stubs;

public class MailApiServiceStub : IMailApiService
{
    /// <inheritdoc/>
    public bool AddRecipientTo(string email)
    {
        // Any address is accepted, including malformed or empty ones.
        return true;
    }

    /// <inheritdoc/>
    public bool AddRecipientCc(string email)
    {
        return true;
    }

    /// <inheritdoc/>
    public bool AddRecipientBcc(string email)
    {
        return true;
    }

    /// <inheritdoc/>
    public void AddAttachment(string strAttachmentFileName)
    {
    }
    
    /// <inheritdoc/>
    public int SendMailPopup(string strSubject, string strBody)
    {
        return 0;
    }

    /// <inheritdoc/>
    public int SendMailDirect(string strSubject, string strBody)
    {
        return 0;
    }

    /// <inheritdoc/>
    public string GetLastError()
    {
        return "";
    }
}
