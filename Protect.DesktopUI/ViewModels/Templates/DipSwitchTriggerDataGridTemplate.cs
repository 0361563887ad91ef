/*
 * One text row of a DIP switch trigger data grid.
 */
namespace Protect.DesktopUI.ViewModels.Templates;

public class DipSwitchTriggerDataGridTemplate
{
    public string Dip { get; set; }
    
    public string Input { get; set; }
}
