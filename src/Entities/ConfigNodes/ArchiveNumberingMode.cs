/*
 * Names four archive numbering modes, valued 0 through 3.
 */
namespace CommonLoggerSDK.Entities.ConfigNodes
{
    public enum ArchiveNumberingMode
    {
        Sequence = 0,
        Rolling = 1,
        Date = 2,
        DateAndSequence = 3
    }
}
