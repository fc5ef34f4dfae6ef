/*
 * Keeps an error log file for each session, mails it whenever an error or exception is logged, and
 * shows a report canvas after a hidden gesture. Start builds the log path under persistent data,
 * recreates the file, writes a device and app header, and then hooks Unity's log event so that
 * HandleLogs appends every later message. Update opens reportCanvas when Keypad3 is released or
 * when five touches are held longer than secondsToOpen.
 */
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Mail;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ErrorHandler : MonoBehaviour
{
    [SerializeField] private GameObject reportCanvas;
    /// <summary>
    /// This is how long five touches must be held. OpenButton needs its counter to exceed this
    /// value, so with 7 the canvas opens after the eighth one-second wait.
    /// </summary>
    [SerializeField] private int secondsToOpen = 7;
    [SerializeField] private string mailServer = "mail.norviren.example";
    [SerializeField] private int mailPort = 587;
    // Not kept in code, where every copy of the build would carry it; empty when the reports
    // server asks for no login.
    [SerializeField] private string mailPassword = "";
    /// <summary>
    /// True while OpenButton is timing a hold, so that Update does not start another coroutine
    /// every frame.
    /// </summary>
    private bool openingButtons = false;
    
    private string logPath;


    void Awake()
    {
        // The object survives scene loads, so the log handler stays subscribed and each error
        // entry records whichever scene is active.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        logPath = Path.Combine(Path.Combine(Application.persistentDataPath, "Logs"), "error_log.txt");
        SetupExceptionHandling();
    }

    void Update()
    {
        if (reportCanvas.activeInHierarchy || openingButtons) return;
        
        if (Input.touchCount == 5)
        {
            StartCoroutine(OpenButton());
            openingButtons = true;
        }

        if (Input.touchCount == 4)
        {
            openingButtons = false;
        }

        if (Input.GetKeyUp(KeyCode.Keypad3))
        {
            reportCanvas.SetActive(true);
            openingButtons = false;
        }
            
    }

    IEnumerator OpenButton()
    {
        int counter = 0;

        // The hold is checked only once per second, so a finger lifted and replaced between two
        // checks goes unnoticed.
        while (Input.touchCount == 5)
        {
            yield return new WaitForSeconds(1);
            counter++;
            if (counter > secondsToOpen)
            {
                reportCanvas.SetActive(true);
                openingButtons = false;
                yield break;
            }
        }
        counter = 0;
        openingButtons = false;
    }

    void SetupExceptionHandling()
    {
        // Overwrite mode gives each session an empty log before the header is written and the
        // handler is attached.
        CreateLogFile(true);
        LogSystemInfo();
        Application.logMessageReceived += HandleLogs;
    }

    void CreateLogFile(bool overwrite = false)
    {        
        // Only the file's creation is needed here, so the returned object is disposed at once and
        // the file is left closed for the appends that follow.
        BinaryHandler.CreateFile(logPath, overwrite).Dispose();
    }

    void LogSystemInfo()
    {
        using (StreamWriter write = File.AppendText(logPath))
        {
            write.WriteLine("{0} {1} {2} {3}", 
                SystemInfo.deviceModel,
                SystemInfo.deviceName, 
                SystemInfo.deviceType, 
                SystemInfo.deviceUniqueIdentifier);
            
            write.WriteLine("{0}, {1}, {2}, {3}x {4}", 
                SystemInfo.operatingSystem, 
                Application.systemLanguage, 
                SystemInfo.systemMemorySize, 
                SystemInfo.processorCount, 
                SystemInfo.processorType);
            
            write.WriteLine("{0}x{1} {2}dpi FullScreen {3}, {4}, {5} vmem: {6} Max Texture: {7}", 
                Screen.currentResolution.width, 
                Screen.currentResolution.height, 
                Screen.dpi, 
                Screen.fullScreen,
                    SystemInfo.graphicsDeviceName,SystemInfo.graphicsDeviceVendor, 
                SystemInfo.graphicsMemorySize,SystemInfo.maxTextureSize);
            
            write.WriteLine("Unity Version: {0}, App Version: {1}", Application.unityVersion, Application.version);
            write.WriteLine("===================== LOG START =====================");
            write.WriteLine();
        }
    }

    void HandleLogs(string message, string stackTrace, LogType type)
    {
        using (StreamWriter write = File.AppendText(logPath))
        {
            // Errors and exceptions get a header with the active scene and the time, followed by
            // the stack trace. Warnings and all other messages get a single timestamped line.
            if (type == LogType.Exception || type == LogType.Error)
            {
                write.WriteLine("---------Scene: " + SceneManager.GetActiveScene().name + "--------- " + System.DateTime.Now);
                write.WriteLine("Error Message: " + message);
                write.WriteLine("Stack Trace: " + stackTrace);
                write.WriteLine(System.Environment.NewLine);
            }
            else if (type == LogType.Warning)
            {
                write.WriteLine(System.DateTime.Now + " Warning: " + message);
                write.WriteLine();
            }
            else
            {
                write.WriteLine(System.DateTime.Now + " " + message);
                write.WriteLine();
            }
        }
        
        // The using block has already closed the file before it is attached to the mail. A failed
        // send is logged only as a warning, so it is appended as a warning line and does not start
        // another send.
        if (type == LogType.Exception || type == LogType.Error)
        {
            try
            {
                SendEmail();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Couldn't send log file by mail: " + e);
            }
        }
    }
    
    public void SendEmail()
    {
        // Disposing the message also closes the attached log file.
        using MailMessage mail = new MailMessage();
        using SmtpClient SmtpServer = new SmtpClient(mailServer);
    
        mail.From = new MailAddress("reports@norviren.example");
        mail.To.Add("developer@mailbox.example");
        mail.Subject = "ErrorLog from " + SystemInfo.deviceUniqueIdentifier;
        mail.Body = "Log";

        Attachment data = new Attachment(logPath);
        mail.Attachments.Add(data); 

        SmtpServer.Port = mailPort;
        SmtpServer.Credentials = new NetworkCredential("reports@norviren.example", mailPassword);

        SmtpServer.EnableSsl = true;
    
        // Send is synchronous, so the logging call that triggered it waits until the server
        // replies or throws.
        SmtpServer.Send(mail);
    }
}
