/*
 * Presents one Report as a list item: the title is the report type's name, the date uses a fixed
 * 24-hour year-month-day pattern without offset, and ShowBrowserView hands this item back to the
 * owner's callback.
 */
using Protect.Architecture.Models;
using System;

namespace Protect.DesktopUI.ViewModels.Templates
{
    public class ReportTemplate
    {
        private readonly Report report;
        private readonly Action<ReportTemplate> showBrowserView;

        public ReportTemplate(Report report, Action<ReportTemplate> showBrowserView)
        {
            this.report = report;
            this.showBrowserView = showBrowserView;
        }

        public string Title => report.ReportType.ToString();

        public string ReportPath => report.Path;

        public DateTimeOffset Date => report.DateTime;

        public string DateString => Date.ToString("yyyy-MM-dd HH:mm:ss");

        public void ShowBrowserView()
        {
            showBrowserView.Invoke(this);
        }
    }
}
