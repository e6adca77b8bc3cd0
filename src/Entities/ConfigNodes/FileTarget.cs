using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace CommonLoggerSDK.Entities.ConfigNodes
{
  /// <summary>
  /// "File" is the xsi:type value for this class. The property initializers keep their values for
  /// any attribute the file leaves out: 20 archive files, 10 days, file kept open, concurrent
  /// writes on. ArchiveAboveSize stays 0. ArchiveNumbering is written as its name in JSON because
  /// of its converter.
  /// </summary>
  [XmlType(TypeName = "File")]
  public class FileTarget : Target
  {
    /// <summary>
    /// The path and file name to write tho
    /// </summary>
    [XmlAttribute("fileName")]
    public string FileName { get; set; }

    /// <summary>
    /// The path and file name of an archive file.
    /// </summary>
    [XmlAttribute("archiveFileName")]
    public string ArchiveFileName { get; set; }

    /// <summary>
    /// When archiving old log file, indicates how to number the backup log files.
    /// The default setting has this behavior: if archiveNumbering is set to Sequence, the most recent archive will have the highest number.
    /// </summary>
    [XmlAttribute("archiveNumbering")]
    [JsonConverter(typeof(JsonStringEnumConverter<ArchiveNumberingMode>))]
    public ArchiveNumberingMode ArchiveNumbering { get; set; }

    /// <summary>
    /// Indicates file that needs to be archived.
    /// The archiving occurs before the log entry is written.
    /// The empty value or 0 size option means no archiving by size.
    /// </summary>
    [XmlAttribute("archiveAboveSize")]
    public long ArchiveAboveSize { get; set; }

    /// <summary>
    /// Maximum number of archive files to keep, or 0 to disable. Used to archive logs.
    /// </summary>
    [XmlAttribute("maxArchiveFiles")]
    public int MaxArchiveFiles { get; set; } = 20;

    /// <summary>
    /// Maximum days of archive to keep, or 0 to disable. Used to archive logs.
    /// </summary>
    [XmlAttribute("maxArchiveDays")]
    public int MaxArchiveDays { get; set; } = 10;

    /// <summary>
    /// Keep log file open instead of opening and closing it on each logging event.
    /// </summary>
    [XmlAttribute("keepFileOpen")]
    public bool KeepFileOpen { get; set; } = true;

    /// <summary>
    /// Concurrently write message from multiple processes to the same file name.
    /// </summary>
    [XmlAttribute("concurrentWrites")]
    public bool ConcurrentWrites { get; set; } = true;

    /// <summary>
    /// Private, so callers must supply a name through the other constructor.
    /// </summary>
    private FileTarget()
    {
    }

    public FileTarget(string name) : base(name)
    {
    }
  }
}
