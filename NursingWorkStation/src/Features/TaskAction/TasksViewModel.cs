/*
 * Holds the entries of a task menu with its name and column count. AddCloseAction takes the close
 * entry's action as a shared close action and assigns it to every entry; entries added later
 * through AddAction receive it too.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace NursingWorkStation.Features.TaskAction
{
    public class TasksViewModel : Screen
    {
        public ObservableCollection<TaskActionViewModel> Tasks { get; private set; }

        public UIObservable<string> MenuName { get; set; }

        public UIObservable<int> Columns { get; set; }

        public TasksViewModel(List<TaskActionViewModel> tasks, string menuName)
            : this(tasks, 1, menuName)
        {
        }

        /// <summary>
        /// columns of 0 will default to one column of acctions
        /// </summary>
        /// <param name="tasks"></param>
        /// <param name="columns"></param>
        Action m_CloseAction = null;

        public TasksViewModel(List<TaskActionViewModel> tasks, int columns, string menuName)
        {
            Tasks = new ObservableCollection<TaskActionViewModel>(tasks);
            // A column count of zero or below becomes one.
            if (columns < 1) columns = 1;
            Columns = new UIObservable<int>(columns);
            MenuName = new UIObservable<string>(menuName);
        }

        public void AddAction(TaskActionViewModel taskActionViewModel)
        {
            taskActionViewModel.CloseAction = m_CloseAction;
            Tasks.Add(taskActionViewModel);
        }

        public void AddCloseAction(TaskActionViewModel taskActionViewModel)
        {
            // The close entry's own DoAction is cleared, so executing it runs the close action
            // once, as its CloseAction, not twice.
            m_CloseAction = taskActionViewModel.DoAction;
            taskActionViewModel.DoAction = null;
            Tasks.Add(taskActionViewModel);

            foreach (TaskActionViewModel tavm in Tasks)
            {
                tavm.CloseAction = m_CloseAction;
            }
        }
    }
}
