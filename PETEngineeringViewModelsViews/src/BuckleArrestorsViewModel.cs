namespace PET.EngineeringViewModels.ViewModels
{
    /// <summary>
    /// View model of the BuckleArrestors window.
    /// </summary>
    public class BuckleArrestorsViewModel
    {
    }
}
