/*
 * Factory for three task controllers: commit, setup and migrations. Only the migrations controller
 * needs an IMigrationsViewController passed in.
 */
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls;

internal interface ITaskControllerFactory
{
    ChangesTaskController CreateCommitTaskController();
    SetupTaskController CreateSetupTaskController();
    MigrationsTaskController CreateMigrationsTaskController(
        IMigrationsViewController migrationsViewController);
}
