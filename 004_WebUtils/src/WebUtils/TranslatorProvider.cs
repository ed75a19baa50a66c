/*
 * Declares two enums whose Description attributes hold display text; PageSize values are byte
 * counts, so casting one to int gives 256, 512 or 1024.
 */
using System.ComponentModel;
namespace WebUtils
{
    public enum TranslatorProvider
    {
        [Description("Auto")]
        Auto,
        [Description("Google")]
        Google,
        [Description("Bable Fish")]
        BableFish,
        [Description("Bing")]
        Bing
    }
    public enum PageSize
    {
        [Description("256B")]
        quarterKB = 256,
        [Description("512B")]
        halfKB = 512,
        [Description("1KB")]
        oneKB = 1024,
    }
}
