using System.Diagnostics;
using Protect.Architecture.Services;

namespace Protect.Infrastructure.Services;

/// <summary>
/// Hands the message to the desktop mail client through the freedesktop command xdg-email.
/// Recipients and attachments are kept until the next send.
/// </summary>
public class MailApiService : IMailApiService
{
    private const string MailClientCommand = "xdg-email";

    private readonly List<string> recipientsTo = new();
    private readonly List<string> recipientsCc = new();
    private readonly List<string> recipientsBcc = new();
    private readonly List<string> attachments = new();
    private string lastError = "";

    /// <inheritdoc/>
    public bool AddRecipientTo(string email)
    {
        return AddRecipient(recipientsTo, email);
    }

    /// <inheritdoc/>
    public bool AddRecipientCc(string email)
    {
        return AddRecipient(recipientsCc, email);
    }

    /// <inheritdoc/>
    public bool AddRecipientBcc(string email)
    {
        return AddRecipient(recipientsBcc, email);
    }

    /// <inheritdoc/>
    public void AddAttachment(string strAttachmentFileName)
    {
        attachments.Add(strAttachmentFileName);
    }

    /// <inheritdoc/>
    public int SendMailPopup(string strSubject, string strBody)
    {
        // The mail client opens its compose window with the message filled in.
        return SendMail(strSubject, strBody);
    }

    /// <inheritdoc/>
    public int SendMailDirect(string strSubject, string strBody)
    {
        return SendMail(strSubject, strBody);
    }

    /// <inheritdoc/>
    public string GetLastError()
    {
        return lastError;
    }

    private static bool AddRecipient(List<string> recipients, string email)
    {
        if (string.IsNullOrWhiteSpace(email))
        {
            return false;
        }

        recipients.Add(email);
        return true;
    }

    /// <summary>
    /// Returns the mail client's exit code (0 when the message was handed over), or -1 when the
    /// client could not be started.
    /// </summary>
    private int SendMail(string strSubject, string strBody)
    {
        var startInfo = new ProcessStartInfo(MailClientCommand) { UseShellExecute = false };
        foreach (string cc in recipientsCc)
        {
            startInfo.ArgumentList.Add("--cc");
            startInfo.ArgumentList.Add(cc);
        }
        foreach (string bcc in recipientsBcc)
        {
            startInfo.ArgumentList.Add("--bcc");
            startInfo.ArgumentList.Add(bcc);
        }
        if (!string.IsNullOrEmpty(strSubject))
        {
            startInfo.ArgumentList.Add("--subject");
            startInfo.ArgumentList.Add(strSubject);
        }
        if (!string.IsNullOrEmpty(strBody))
        {
            startInfo.ArgumentList.Add("--body");
            startInfo.ArgumentList.Add(strBody);
        }
        foreach (string attachment in attachments)
        {
            startInfo.ArgumentList.Add("--attach");
            startInfo.ArgumentList.Add(attachment);
        }
        foreach (string to in recipientsTo)
        {
            startInfo.ArgumentList.Add(to);
        }

        recipientsTo.Clear();
        recipientsCc.Clear();
        recipientsBcc.Clear();
        attachments.Clear();

        try
        {
            using Process process = Process.Start(startInfo);
            process.WaitForExit();
            lastError = process.ExitCode == 0 ? "" : $"{MailClientCommand} exited with code {process.ExitCode}.";
            return process.ExitCode;
        }
        catch (Exception ex)
        {
            lastError = $"Could not start {MailClientCommand}: {ex.Message}";
            return -1;
        }
    }
}
