namespace PET.EngineeringViewModels.Views
{
    /// <summary>
    /// Buckle arrestors dialog, opened modally by Dnvosf101 with a BuckleArrestorsViewModel as DataContext.
    /// </summary>
    public partial class BuckleArrestors
    {
        public BuckleArrestors()
        {
            InitializeComponent();
        }
    }
}
