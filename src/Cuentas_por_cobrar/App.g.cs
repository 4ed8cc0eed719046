using Autofac;
using Autofac.Extensions.DependencyInjection;

namespace Cuentas_por_cobrar {
    
    
    public partial class App : global::System.Windows.Application {
        
        private global::Autofac.IContainer _container;
        
        private global::Autofac.ILifetimeScope _scope;
        
        private global::Cuentas_por_cobrar.NavigationService.INavigationService _navigationService;
        
        private global::Services.ReportService.IReportService _reportService;
        
        protected override void OnStartup(global::System.Windows.StartupEventArgs e) {
            base.OnStartup(e);

            FastReport.Utils.Config.ReportSettings.ShowProgress = true;
            FastReport.Utils.Config.DesignerSettings.ShowInTaskbar = true;
            FastReport.Utils.Config.ReportSettings.DefaultLanguage = FastReport.Language.CSharp;

            FastReport.Utils.Config.DesignerSettings.CustomOpenDialog += (sender, e) =>
            {
                CustomOpenDialog_Handler(sender, e);
            };

            FastReport.Utils.Config.DesignerSettings.CustomOpenReport += (sender, e) =>
            {
                CustomOpenReport_Handler(sender, e);
            };

            FastReport.Utils.Config.DesignerSettings.CustomSaveDialog += (sender, e) =>
            {
                CustomSaveDialog_Handler(sender, e);
            };

            FastReport.Utils.Config.DesignerSettings.CustomSaveReport += (sender, e) =>
            {
                CustomSaveReport_Handler(sender, e);
            };

            var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
            ConfigureServices(services);

            var builder = new Autofac.ContainerBuilder();
            builder.Populate(services);
            RegisterTypes(builder);
            _container = builder.Build();

            _scope = _container.BeginLifetimeScope();

            _navigationService = _container.Resolve<Cuentas_por_cobrar.NavigationService.INavigationService>();
            _reportService = _container.Resolve<Services.ReportService.IReportService>();

            _navigationService.NavigateToNewWindow("SplashScreenView", null, false);

        }

        private async void CustomOpenDialog_Handler(object sender, FastReport.Design.OpenSaveDialogEventArgs e) {
            var reportsConfiguratorVM = _scope.ResolveNamed<ViewModel.ReportsConfiguratorViewModel>("ReportsConfiguratorViewModel");
            reportsConfiguratorVM.Initialize();

            reportsConfiguratorVM.OperationType = 1;
            _navigationService.NavigateToDialog("ReportsConfiguratorView", reportsConfiguratorVM);

            if (reportsConfiguratorVM.OperationComplete)
            {
                e.Cancel = false;
                e.FileName = reportsConfiguratorVM.SelectedReport.Name;
                e.Data = reportsConfiguratorVM.SelectedReport.Report;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void CustomOpenReport_Handler(object sender, FastReport.Design.OpenSaveReportEventArgs e)
        {
            e.Report.FileName = e.FileName;
            e.Report.LoadFromString(e.Data.ToString());
        }

        private void CustomSaveDialog_Handler(object sender, FastReport.Design.OpenSaveDialogEventArgs e)
        {
            var requestReportNameVM = _scope.ResolveNamed<ViewModel.ReportControls.RequestReportNameViewModel>("RequestReportNameViewModel");

            requestReportNameVM.ReportName = e.FileName;

            _navigationService.NavigateToDialog("RequestReportNameView", requestReportNameVM);

            if (requestReportNameVM.OperationCompleted)
            {
                e.Cancel = false;
                e.FileName = requestReportNameVM.ReportName;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private async void CustomSaveReport_Handler(object sender, FastReport.Design.OpenSaveReportEventArgs e)
        {
            var newReport = new Entities.APPEntities.ReportEntity
            {
                Name = e.FileName,
                Report = e.Report.SaveToString()
            };

            var (existingReport, Valid, errorMessage) = await _reportService.GetReportByName(e.FileName);

            if (Valid)
            {
                if (existingReport != null)
                {
                    newReport.ID = existingReport.ID;
                    var (updateOperation, updateOperationErrorMessage) = await _reportService.UpdateReport(newReport);

                    if (!updateOperation)
                    {
                        System.Windows.Forms.MessageBox.Show($"Error al guardar el reporte: {updateOperationErrorMessage}.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show($"Reporte {newReport.Name} actualizado correctamente.", "INFORMACION", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
                else
                {
                    var (insertOperation, insertOperationErrorMessage) = await _reportService.AddReport(newReport);

                    if (!insertOperation)
                    {
                        System.Windows.Forms.MessageBox.Show($"Error al guardar el reporte: {insertOperationErrorMessage}.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show($"Reporte {newReport.Name} guardado correctamente.", "INFORMACION", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show($"Error al guardar el reporte: {errorMessage}.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void ConfigureServices(Microsoft.Extensions.DependencyInjection.IServiceCollection services) {
        }

        private void RegisterTypes(Autofac.ContainerBuilder builder) {
            RegisterDBContext(builder);
            RegisterRepositories(builder);
            RegisterServices(builder);
            RegisterUtilities(builder);
            RegisterViewModels(builder);
            RegisterViews(builder);
        }
        private void RegisterDBContext(Autofac.ContainerBuilder builder) {
            builder.RegisterType<Repository.DBContextFolder.ApplicationDbContext>()
                .AsSelf()
                .InstancePerDependency();
        }
        private void RegisterRepositories(Autofac.ContainerBuilder builder) {
            builder.RegisterType<Repository.SATAXESRepository.SATAXESRepository>()
                .As<Repository.SATAXESRepository.ISATAXESRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SAESTARepository.SAESTARepository>()
                .As<Repository.SAESTARepository.ISAESTARepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SAOPERRepository.SAOPERRepository>()
                .As<Repository.SAOPERRepository.ISAOPERRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SAVENDRepository.SAVENDRepository>()
                .As<Repository.SAVENDRepository.ISAVENDRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SACORRELSISRepository.SACORRELSISRepository>()
                .As<Repository.SACORRELSISRepository.ISACORRELSISRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SATARJRepository.SATARJRepository>()
                .As<Repository.SATARJRepository.ISATARJRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SSUSRSRepository.SSUSRSRepository>()
                .As<Repository.SSUSRSRepository.ISSUSRSRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SACONFRepository.SACONFRepository>()
                .As<Repository.SACONFRepository.ISACONFRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SACLIERepository.SACLIERepository>()
                .As<Repository.SACLIERepository.ISACLIERepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SAACXCRepository.SAACXCRepository>()
                .As<Repository.SAACXCRepository.ISAACXCRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.BankRepository.BankRepository>()
                .As<Repository.BankRepository.IBankRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SBBANCRepository.SBBANCRepository>()
                .As<Repository.SBBANCRepository.ISBBANCRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.SBCTASRepository.SBCTASRepository>()
                .As<Repository.SBCTASRepository.ISBCTASRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.ReportRepository.ReportRepository>()
                .As<Repository.ReportRepository.IReportRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.CXCConfiguratorRepository.CXCConfiguratorRepository>()
                .As<Repository.CXCConfiguratorRepository.ICXCConfiguratorRepository>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Repository.LicenseRepository.LicenseRepository>()
                .As<Repository.LicenseRepository.ILicenseRepository>()
                .InstancePerLifetimeScope();
        }
        private void RegisterServices(Autofac.ContainerBuilder builder) {
            builder.RegisterType<Services.SATAXESService.SATAXESService>()
                .As<Services.SATAXESService.ISATAXESService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SAESTAService.SAESTAService>()
                .As<Services.SAESTAService.ISAESTAService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SAOPERService.SAOPERService>()
                .As<Services.SAOPERService.ISAOPERService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SAVENDService.SAVENDService>()
                .As<Services.SAVENDService.ISAVENDService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SACORRELSISService.SACORRELSISService>()
                .As<Services.SACORRELSISService.ISACORRELSISService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SATARJService.SATARJService>()
                .As<Services.SATARJService.ISATARJService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SACONFService.SACONFService>()
                .As<Services.SACONFService.ISACONFService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SSUSRSService.SSUSRSService>()
                .As<Services.SSUSRSService.ISSUSRSService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.DatabaseService.DatabaseService>()
                .As<Services.DatabaseService.IDatabaseService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.LicenseService.LicenseService>()
                .As<Services.LicenseService.ILicenseService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SACLIEService.SACLIEService>()
                .As<Services.SACLIEService.ISACLIEService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SAACXCService.SAACXCService>()
                .As<Services.SAACXCService.ISAACXCService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Cuentas_por_cobrar.NavigationService.NavigationService>()
                .As<Cuentas_por_cobrar.NavigationService.INavigationService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Cuentas_por_cobrar.DialogService.DialogService>()
                .As<Cuentas_por_cobrar.DialogService.IDialogService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.SBCTASService.SBCTASService>()
                .As<Services.SBCTASService.ISBCTASService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.ReportService.ReportService>()
                .As<Services.ReportService.IReportService>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Services.CXCConfiguratorService.CXCConfiguratorService>()
                .As<Services.CXCConfiguratorService.ICXCConfiguratorService>()
                .InstancePerLifetimeScope();
        }
        private void RegisterUtilities(Autofac.ContainerBuilder builder) {
            builder.RegisterType<Utilities.CryptographyUtility.CryptographyUtility>()
                .As<Utilities.CryptographyUtility.ICryptographyUtility>()
                .InstancePerLifetimeScope();
        }
        private void RegisterViewModels(Autofac.ContainerBuilder builder) {
            builder.RegisterType<ViewModel.ReportControls.RequestReportNameViewModel>()
                .Named<ViewModel.ReportControls.RequestReportNameViewModel>("RequestReportNameViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.NotesViewModel>()
                .Named<ViewModel.NotesViewModel>("NotesViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.WithholdingViewModel>()
                .Named<ViewModel.WithholdingViewModel>("WithholdingViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.ConfiguratorViewModel>()
                .Named<ViewModel.ConfiguratorViewModel>("ConfiguratorViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.ReportsConfiguratorViewModel>()
                .Named<ViewModel.ReportsConfiguratorViewModel>("ReportsConfiguratorViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.Search.SellerFinderViewModel>()
                .Named<ViewModel.Search.SellerFinderViewModel>("SellerFinderViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.Search.BankAccountSearchViewModel>()
                .Named<ViewModel.Search.BankAccountSearchViewModel>("BankAccountSearchViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.Search.PaymentInstrumentSearchViewModel>()
                .Named<ViewModel.Search.PaymentInstrumentSearchViewModel>("PaymentInstrumentSearchViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.Search.OperationTypeSearchViewModel>()
                .Named<ViewModel.Search.OperationTypeSearchViewModel>("OperationTypeSearchViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.Search.WithholdingSearchViewModel>()
                .Named<ViewModel.Search.WithholdingSearchViewModel>("WithholdingSearchViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.CreditNotesViewModel>()
                .Named<object>("CreditNotesViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.DebitNotesViewModel>()
                .Named<object>("DebitNotesViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.CompleteAdvancePayViewModel>()
                .Named<object>("CompleteAdvancePayViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.CompleteInvoicesPayViewModel>()
                .Named<object>("CompleteInvoicesPayViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.PendingDocumentsViewModel>()
                .Named<object>("PendingDocumentsViewModel")
                .InstancePerDependency();

            builder.RegisterType<ViewModel.MainMenuViewModel>()
                .Named<object>("MainMenuViewModel")
                .InstancePerLifetimeScope();

            builder.RegisterType<ViewModel.SplashScreenViewModel>()
                .Named<object>("SplashScreenViewModel")
                .InstancePerLifetimeScope();

            builder.RegisterType<ViewModel.ConnectionViewModel>()
                .Named<object>("ConnectionViewModel")
                .InstancePerLifetimeScope();

            builder.RegisterType<ViewModel.LoginViewModel>()
                .Named<object>("LoginViewModel")
                .InstancePerLifetimeScope();

            builder.RegisterType<ViewModel.DocumentDetailViewModel>()
                .Named<ViewModel.DocumentDetailViewModel>("DocumentDetailViewModel")
                .InstancePerDependency();
        }
        private void RegisterViews(Autofac.ContainerBuilder builder) {
            builder.RegisterType<View.ReportControls.RequestReportNameView>()
                .Named<System.Windows.Window>("RequestReportNameView")
                .InstancePerDependency();

            builder.RegisterType<View.NotesView>()
                .Named<System.Windows.Window>("NotesView")
                .InstancePerDependency();

            builder.RegisterType<View.WithholdingView>()
                .Named<System.Windows.Window>("WithholdingView")
                .InstancePerDependency();

            builder.RegisterType<View.Search.PaymentInstrumentSearchView>()
                .Named<System.Windows.Window>("PaymentInstrumentSearchView")
                .InstancePerDependency();

            builder.RegisterType<View.Search.SellerFinderView>()
                .Named<System.Windows.Window>("SellerFinderView")
                .InstancePerDependency();

            builder.RegisterType<View.Search.BankAccountSearchView>()
                .Named<System.Windows.Window>("BankAccountSearchView")
                .InstancePerDependency();

            builder.RegisterType<View.Search.OperationTypeSearchView>()
                .Named<System.Windows.Window>("OperationTypeSearchView")
                .InstancePerDependency();

            builder.RegisterType<View.Search.WithholdingSearchView>()
                .Named<System.Windows.Window>("WithholdingSearchView")
                .InstancePerDependency();

            builder.RegisterType<View.CreditNotesView>()
                .Named<System.Windows.Window>("CreditNotesView")
                .InstancePerDependency();

            builder.RegisterType<View.DebitNotesView>()
                .Named<System.Windows.Window>("DebitNotesView")
                .InstancePerDependency();

            builder.RegisterType<View.CompleteAdvancePayView>()
                .Named<System.Windows.Window>("CompleteAdvancePayView")
                .InstancePerDependency();

            builder.RegisterType<View.CompleteInvoicesPayView>()
                .Named<System.Windows.Window>("CompleteInvoicesPayView")
                .InstancePerDependency();

            builder.RegisterType<View.PendingDocumentsView>()
                .Named<System.Windows.Window>("PendingDocumentsView")
                .InstancePerDependency();

            builder.RegisterType<View.ConfiguratorView>()
                .Named<System.Windows.Window>("ConfiguratorView")
                .InstancePerDependency();

            builder.RegisterType<View.ReportsConfiguratorView>()
                .Named<System.Windows.Window>("ReportsConfiguratorView")
                .InstancePerDependency();

            builder.RegisterType<View.MainMenuView>()
                .Named<System.Windows.Window>("MainMenuView")
                .InstancePerLifetimeScope();

            builder.RegisterType<View.LoginView>()
                .Named<System.Windows.Window>("LoginView")
                .InstancePerLifetimeScope();

            builder.RegisterType<View.SplashScreenView>()
                .Named<System.Windows.Window>("SplashScreenView")
                .InstancePerLifetimeScope();

            builder.RegisterType<View.ConnectionView>()
                .Named<System.Windows.Window>("ConnectionView")
                .InstancePerLifetimeScope();

            builder.RegisterType<View.DocumentDetailView>()
                .Named<System.Windows.Window>("DocumentDetailView")
                .InstancePerDependency();
        }
    }
}
