/*
 * One row of a DIP switch fog amount data grid, with every column held as text.
 */
namespace Protect.DesktopUI.ViewModels.Templates;

public class DipSwitchFogAmountDataGridTemplate
{
    public string Dip2 { get; set; }
    
    public string Dip3 { get; set; }
    
    public string Dip4 { get; set; }
    
    public string Volume { get; set; }
    
    public string PulseTime { get; set; }
}
