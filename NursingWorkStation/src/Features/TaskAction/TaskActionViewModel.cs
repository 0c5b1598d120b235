/*
 * Holds one menu entry's title, description and selection state. Execute runs DoAction and then
 * CloseAction, each only if set, so the menu can close after any entry runs.
 */
using Caliburn.Micro;
using System;
using System.Windows;


namespace NursingWorkStation.Features.TaskAction
{
    public class TaskActionViewModel
    {
        public Action DoAction { get; set; }
        public Action CloseAction { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }
        public TaskActionViewModel(Action doAction, string title, string description = "", bool isSelected = false)
        {
            DoAction = doAction;
            Title = title;
            Description = description;
            IsSelected = isSelected;
        }
        public void Execute()
        {
            if (DoAction != null) DoAction();
            if (CloseAction != null) CloseAction();
        }
    }
}
