/*
 * Implements WPF's ICommand around an execute delegate and an optional can-execute predicate, and
 * adds a settable Result of type T. Execute runs the delegate only when CanExecute passes.
 * RaiseCanExecuteChanged tells bound controls to query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace DRASATOR.BusinessModel.ViewModels
{
    public class DelegateCommandWithResult<T> : ICommand
    {
        private readonly Predicate<Object> mCanExecute;
        private readonly Action<Object> mExecute;      

        /// <summary>
        /// Nothing in this class assigns Result, so any value must be set by outside code.
        /// </summary>
        public T Result { get; set; }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 使用指定同步执行方法初始化的命令.
        /// </summary>
        /// <param name="execute">同步执行方法.</param>
        public DelegateCommandWithResult(Action<Object> execute)
                        : this(execute, null)
        {
        }

        /// <summary>
        /// 使用指定同步执行方法、可执行方法初始化的命令.
        /// </summary>
        /// <param name="execute">同步执行方法.</param>
        /// <param name="canExecute">可执行方法.</param>
        public DelegateCommandWithResult(Action<Object> execute, Predicate<Object> canExecute)
        {
            mExecute = execute;
            mCanExecute = canExecute;
        }

        /// <summary>
        /// 判断命令是否可执行.
        /// </summary>
        /// <param name="parameter">执行方法的参数.</param>
        public bool CanExecute(Object parameter)
        {
            // With no predicate supplied, the command always reports itself as executable.
            if (mCanExecute != null)
            {
                //执行可执行方法.            
                return mCanExecute(parameter);
            }
            return true;
        }

        /// <summary>
        ///  执行的方法.
        /// </summary>
        /// <param name="parameter">执行方法的参数.</param>
        public void Execute(Object parameter)
        {
            // The predicate is checked again here, so a direct call that skips the UI still obeys
            // it; when it fails, nothing happens.
            if (CanExecute(parameter))
            {
                mExecute(parameter);
            }
        }

        /// <summary>
        /// 提醒控件重新判断命令是否可执行.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // The event is null when nothing has subscribed, so invoking it without this check
            // would throw.
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
