/*
 * Builds the window's data context, a view model that lays out numbered items in a grid sized by
 * row and column combo choices and runs them one after another. Mainwindow_model fills two combo
 * lists, picks defaults and creates RowCount × ColumnCount Target_Object entries. A "PARAM_START"
 * command rebuilds that list and awaits each item's timed wait in order, toggling isworking and
 * title_msg around the run. Each Target_Object waits the chosen number of seconds unless its own
 * "PARAM_BTN_CLICK" command cancels the wait early.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;

using System.Diagnostics;

namespace test_contents
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Bindings in the window resolve against this model instance.
            DataContext = new Mainwindow_model();
        }
    }

    class Mainwindow_model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        ICommand _ClickCommand;
        /// <summary>
        /// The command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public ICommand ClickCommand
        {
            get
            {
                if (_ClickCommand == null)
                    _ClickCommand = new RelayCommand(ExecuteClick);
                return _ClickCommand;
            }
        }
        public async void ExecuteClick(object obj)
        {
            // Only the "PARAM_START" parameter starts a run; any other parameter does nothing.
            if(obj.Equals("PARAM_START"))
            {
                start_work();
            }
        }

        public ObservableCollection<Target_Object> target_object_bag { get; set; }
        /// <summary>
        /// The default of 3 is replaced in the constructor by the combo choice of 4.
        /// </summary>
        private int _RowCount { get; set; } = 3;
        private int _ColumnCount { get; set; } = 3;

        public IList<ComboData> sec_ComboVirtualzation { get; set; }
        public IList<ComboData> cnt_ComboVirtualzation { get; set; }
        private string _title_msg { get; set; } = "안녕하세요.";

        public Mainwindow_model()
        {
            //콤보박스 지연시간간격
            sec_ComboVirtualzation = new List<ComboData>();
            // Delay choices are 3 through 10 seconds; Skip(0).First() makes 3 the default.
            for(int i = 3; i < 11; i++)
            {
                sec_ComboVirtualzation.Add(new ComboData
                {
                    Data = i.ToString(),
                    numData = i
                });
            }
            ctrl_Combo_sec = sec_ComboVirtualzation.Skip(0).First();
            //콤보박스 COUNTING 숫자
            cnt_ComboVirtualzation = new List<ComboData>();
            for (int i = 1; i < 11; i++)
            {
                cnt_ComboVirtualzation.Add(new ComboData
                {
                    Data = i.ToString(),
                    numData = i
                });
            }
            // Skip(3).First() picks the fourth entry, whose numData is 4, so the default grid is 4
            // × 4. These setters already update RowCount and ColumnCount, so the assignments below
            // repeat the same values.
            ctrl_Combo_row = cnt_ComboVirtualzation.Skip(3).First();
            ctrl_Combo_col = cnt_ComboVirtualzation.Skip(3).First();
            //Table 생성
            RowCount = ctrl_Combo_row.numData;
            ColumnCount = ctrl_Combo_col.numData;
            target_object_bag = new ObservableCollection<Target_Object>();
            // With a 4 × 4 grid this adds 16 items numbered 1 to 16.
            for (int i = 0; i < _ColumnCount * _RowCount; i++)
            {
                target_object_bag.Add(new Target_Object
                {
                    index = (uint)i + 1,
                    isworking = false
                });
            }
        }

        private async void start_work()
        {
            if(this.target_object_bag != null)
            {
                // The list is rebuilt so that every item starts idle and the item count matches
                // the current row and column choices.
                this.target_object_bag.Clear();
                for (int i = 0; i < _ColumnCount * _RowCount; i++)
                {
                    target_object_bag.Add(new Target_Object
                    {
                        index = (uint)i + 1,
                        isworking = false
                    });
                }
            }

            // The delay is read once, so changing the combo during a run does not affect it.
            int repeat_time = this.ctrl_Combo_sec.numData;
            // StartNew with an async lambda returns a task of a task; Unwrap makes the await cover
            // the whole body, not just the part before its first await.
            await Task.Factory.StartNew(async () =>
            {
                
                this.title_msg = "안녕하세요.";
                this.isworking = true;
                int _repeat_cnt = 0;
                int repeat_cnt = _ColumnCount * _RowCount;
                // The index advances only when work_proc returns true, which it does on both
                // normal and cancelled waits, so each item runs once in order. For example, a 4 ×
                // 4 grid with 3 seconds takes about 48 seconds if nothing is cancelled.
                while(repeat_cnt > _repeat_cnt)
                {
                    if (await this.target_object_bag.ElementAt(_repeat_cnt).work_proc(repeat_time))
                        _repeat_cnt += 1;
                }
                this.isworking = false;
                Trace.WriteLine("종료!");
                // The closing message shows for one second before the greeting returns.
                this.title_msg = "감사합니다.";
                await Task.Delay(1000);
                this.title_msg = "안녕하세요.";
                await Task.Delay(1000);
            }).Unwrap();
        }

        private ComboData _ctrl_Combo_sec { get; set; }
        public ComboData ctrl_Combo_sec
        {
            get { return _ctrl_Combo_sec; }
            set
            {
                // ComboData does not override equality, so this compares references and skips the
                // notification when the same entry is set again.
                if (_ctrl_Combo_sec == value) return;
                _ctrl_Combo_sec = value;
                OnPropertyChanged("ctrl_Combo_sec");
            }
        }
        private ComboData _ctrl_Combo_row { get; set; }
        public ComboData ctrl_Combo_row
        {
            get { return _ctrl_Combo_row; }
            set
            {
                if (_ctrl_Combo_row == value) return;
                _ctrl_Combo_row = value;
                // Changing the selection updates RowCount at once, but the item list is rebuilt
                // only at the next start.
                this.RowCount = value.numData;
                OnPropertyChanged("ctrl_Combo_row");
            }
        }
        private ComboData _ctrl_Combo_col { get; set; }
        public ComboData ctrl_Combo_col
        {
            get { return _ctrl_Combo_col; }
            set
            {
                if (_ctrl_Combo_col == value) return;
                _ctrl_Combo_col = value;
                this.ColumnCount = value.numData;
                OnPropertyChanged("ctrl_Combo_col");
            }
        }
        private bool _isworking { get; set; }
        public bool isworking
        {
            get { return _isworking; }
            set
            {
                if (_isworking == value) return;
                _isworking = value;
                OnPropertyChanged("isworking");
            }
        }
        public string title_msg
        {
            get { return _title_msg; }
            set
            {
                if (_title_msg == value) return;
                _title_msg = value;
                OnPropertyChanged("title_msg");
            }
        }
        public int RowCount
        {
            get { return _RowCount; }
            set
            {
                if (_RowCount == value) return;
                _RowCount = value;
                OnPropertyChanged("RowCount");
            }
        }
        public int ColumnCount
        {
            get { return _ColumnCount; }
            set
            {
                if (_ColumnCount == value) return;
                _ColumnCount = value;
                OnPropertyChanged("ColumnCount");
            }
        }
    }

    public class Target_Object : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        ICommand _ClickCommand;
        public ICommand ClickCommand
        {
            get
            {
                if (_ClickCommand == null)
                    _ClickCommand = new RelayCommand(ExecuteClick);
                return _ClickCommand;
            }
        }
        public async void ExecuteClick(object obj)
        {
            // Cancelling needs a token source, which exists only after work_proc has run at least
            // once on this item.
            if (obj.Equals("PARAM_BTN_CLICK") && tokenSource != null)
            {
                tokenSource.Cancel();
            }
        }

        CancellationTokenSource tokenSource { get; set; }
        private uint _index { get; set; }
        private bool _isworking { get; set; }
        public bool isworking
        {
            get { return _isworking; }
            set
            {
                if (_isworking == value) return;
                _isworking = value;
                OnPropertyChanged("isworking");
            }
        }
        public uint index
        {
            get { return _index; }
            set
            {
                if (_index == value) return;
                _index = value;
                OnPropertyChanged("index");
            }
        }

        public async Task<bool> work_proc(int repeat_time)
        {
            // A new source is made for each call, so a cancel affects only the wait that is
            // currently running.
            tokenSource = new CancellationTokenSource();
            this.isworking = true;
            try
            {
                // Seconds are converted to milliseconds; for example, 3 becomes 3000.
                await Task.Delay(repeat_time*1000, tokenSource.Token);
            }
            catch (TaskCanceledException) { }
            this.isworking = false;
            return true;
        }
    }

    /// <summary>
    /// Holds one combo entry; the shown code sets only Data, the displayed text, and numData, the
    /// number that is used.
    /// </summary>
    public class ComboData
    {
        public string tooltip { get; set; }
        public object Contents { get; set; }
        public string Data { get; set; }
        public int numData { get; set; }
        public string subinfo { get; set; }
    }
}
