using System.Windows.Input;

namespace Zaldato.CommonControls
{
    /// <summary>
    /// One button of a ZaldatoDialog: its content, style, and either a command or the cancel flag
    /// that decides the dialog's result.
    /// </summary>
    public class ZaldatoDialogAction
    {
        public object Content { get; set; }

        public ZaldatoDialogButtonStyle ButtonStyle { get; set; }

        public bool IsCancel { get; set; }

        public ICommand Command { get; set; }
    }
}
