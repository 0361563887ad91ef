/*
 * Holds editable copies of four address fields for a dialog. Callers read Saved and the fields
 * after it closes to tell a save from a dismissal.
 */
using DialogHost = DialogHostAvalonia;

namespace Protect.DesktopUI.ViewModels.Dialogs;

public class EditDeviceIdsDialogViewModel : ViewModelBase
{
    public EditDeviceIdsDialogViewModel(string location, string machineLocation, string street, string city)
    {
        Location = location;
        MachineLocation = machineLocation;
        Street = street;
        City = city;
    }

    public string Location { get; set; }
    public string MachineLocation { get; set; }
    public string Street { get; set; }
    public string City { get; set; }
    public bool Saved { get; private set; }

    public void Save()
    {
        // Set before closing, so Saved stays false if the dialog closes any other way.
        Saved = true;
        DialogHost.DialogHost.Close(null!);
    }
}
