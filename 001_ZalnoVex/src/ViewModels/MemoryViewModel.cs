/*
 * An empty view model that adds nothing to BaseViewModel.
 */
namespace ZalnoVex.ViewModels
{
    public class MemoryViewModel : BaseViewModel
    {
        public MemoryViewModel()
        { }
    }
}
