/*
 * Registers a one-off Windows scheduled task that runs as SYSTEM and force-deletes a file through
 * cmd after a given delay.
 */
using System;
using Microsoft.Win32.TaskScheduler;

namespace Elvavan.SoftwareUpdater
{
    class DeleteFileSheduledTask
    {
        public void SheduleDelete(string filepath, TimeSpan delay)
        {
            var taskDefinition = TaskService.Instance.NewTask();
            taskDefinition.Principal.LogonType = TaskLogonType.ServiceAccount;
            taskDefinition.Principal.UserId = @"NT AUTHORITY\SYSTEM";
            taskDefinition.Settings.DeleteExpiredTaskAfter = TimeSpan.FromSeconds(120);
            // The task fires once, delay after registration, and then expires at EndBoundary; the
            // scheduler removes it 120 seconds after that.
            taskDefinition.Triggers.Add(new RegistrationTrigger
            {
                Delay = delay,
                EndBoundary = DateTime.Now.Add(delay)
            });
            taskDefinition.Actions.Add(new ExecAction("cmd", $@"/c ""del /f {filepath}""", null));
            TaskService.Instance.RootFolder.RegisterTaskDefinition("ElvavanUpdateTask", taskDefinition);
        }
    }
}
