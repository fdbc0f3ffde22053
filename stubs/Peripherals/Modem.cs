// Part of the stand-in for the tracker's GSM/GPRS modem on COM1: answers the AT commands the
// program sends, does its HTTP posts against the server setting, takes SMS from inbox.txt and
// prints the SMS it sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

class Modem
{
    const string Ok = "\r\nOK\r\n", Connect = "\r\nCONNECT\r\n";

    readonly Pty line;
    readonly string server;
    readonly HttpClient http = new HttpClient();
    readonly List<string[]> messages = new List<string[]>(); // sender, text, date; null once deleted
    readonly List<int> unread = new List<int>();
    int inboxLines, sent;
    string url = "", body = "";
    bool afterCR;

    public Modem(Pty line, string server)
    {
        this.line = line;
        this.server = server;
    }

    public void Run()
    {
        while (true)
        {
            string command = ReadCommand();
            if (command.Length == 0) continue;
            Console.WriteLine("modem: " + command);
            // Commands are not echoed back here, whereas a real modem echoes each command it
            // receives unless echo is switched off with ATE0.
            line.Write(Answer(command));
        }
    }

    string Answer(string command)
    {
        string value = command.Substring(command.IndexOf('=') + 1);
        if (command.StartsWith("AT+QHTTPURL="))
        {
            line.Write(Connect);
            // Only the length before the first comma is used; the input timeout a real modem takes
            // after it is ignored here.
            url = Read(Int32.Parse(value.Split(',')[0]));
        }
        else if (command.StartsWith("AT+QHTTPPOST="))
        {
            line.Write(Connect);
            string form = Read(Int32.Parse(value.Split(',')[0]));
            try
            {
                var content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
                body = http.PostAsync(url.Replace("http://tracker.example", server), content).Result.Content.ReadAsStringAsync().Result;
            }
            catch (AggregateException e)
            {
                Console.WriteLine("modem: POST failed: " + e.InnerException.Message);
                return "\r\nERROR\r\n";
            }
        }
        else if (command.StartsWith("AT+QHTTPREAD="))
            return Connect + body + Ok;
        else if (command.StartsWith("AT+CMGL="))
            return ListUnread() + "\r\n" + Ok;
        else if (command.StartsWith("AT+CMGD="))
        {
            int index = Int32.Parse(value) - 1;
            if (index >= 0 && index < messages.Count) messages[index] = null;
        }
        else if (command.StartsWith("AT+CMGS="))
        {
            line.Write("\r\n> ");
            var text = new StringBuilder();
            for (int b = Read(); b != 0x1A; b = Read()) text.Append((char)b);
            Console.WriteLine("SMS to " + value.Trim('"') + ": " + text);
            return "\r\n+CMGS: " + ++sent + "\r\n" + Ok;
        }
        // Any other command gets OK here, whereas a real modem answers ERROR to a command it does
        // not support.
        return Ok;
    }

    // Lines appended to inbox.txt ("<sender> <text>") are new unread messages; listing reads them.
    string ListUnread()
    {
        string[] lines = File.Exists("inbox.txt") ? File.ReadAllLines("inbox.txt") : new string[0];
        for (; inboxLines < lines.Length; inboxLines++)
        {
            string[] parts = lines[inboxLines].Trim().Split(' ', 2);
            if (parts.Length < 2) continue;
            messages.Add(new[] { parts[0], parts[1], DateTime.Now.ToString("yy/MM/dd,HH:mm:ss") });
            unread.Add(messages.Count);
        }
        var list = new StringBuilder();
        foreach (int i in unread)
        {
            string[] sms = messages[i - 1];
            if (sms != null)
                list.Append("\r\n+CMGL: " + i + ",\"REC UNREAD\",\"" + sms[0] + "\",\"\",\"" + sms[2] + "+04\"\r\n" + sms[1]);
        }
        unread.Clear();
        return list.ToString();
    }

    string ReadCommand()
    {
        var command = new StringBuilder();
        for (int b = Read(); b != '\r'; b = Read())
            if (b != 0x1A) command.Append((char)b);
        afterCR = true;
        return command.ToString();
    }

    string Read(int count)
    {
        var text = new StringBuilder();
        while (text.Length < count) text.Append((char)Read());
        return text.ToString();
    }

    // The LF that follows a command's CR is dropped.
    int Read()
    {
        int b = line.ReadByte();
        if (afterCR && b == '\n') b = line.ReadByte();
        afterCR = false;
        return b;
    }
}
