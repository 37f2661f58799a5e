using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

namespace test_contents
{
    #region Grid Logic, ViewModel Classes

    /// <summary>
    /// Interface definition because there only work with Cells
    /// </summary>
    public interface ICell
    {
        bool State { get; set; }
    }

    /// <summary>
    /// Abstraction over Cell with a command for toggling its state
    /// </summary>
    public interface ICellViewModel
    {
        ICell Cell { get; set; }

        /// <summary>
        /// Toggles Cell.State; the cell is reached through the Cell property.
        /// </summary>
        ICommand ChangeCellStateCommand { get; }
    }

    /// <summary>
    /// Interface that works with Grid cells that has Color State
    /// </summary>
    public interface IDynamicGridViewModel 
    {
        /// <summary>
        /// Nested observable collections raise change notifications when a row, or a cell within a
        /// row, is added or removed.
        /// </summary>
        ObservableCollection<ObservableCollection<ICellViewModel>> Cells { get; }

        int GridWidth { get; }
        int GridHeight { get; }

        Color StartColor { get; set; }
        Color FinishColor { get; set; }
        Color BorderColor { get; set; }
    }
    #endregion 
}
