/*
 * Contract with a single Refresh method, bound by ReportsView through Init.
 */
namespace Protect.DesktopUI.ViewModels;

public interface IReportsViewModel
{
    void Refresh();
}
