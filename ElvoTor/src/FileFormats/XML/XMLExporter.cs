/*
 * Writes the system identified by idSystem to an XML file behind a progress view. Export shows the
 * view and gives it a delegate that runs doExport. doExport builds the whole XML document in a
 * MemoryStream through XMLExportContext, then writes the bytes to the file. doExport reports its
 * outcome by adding an ExportSystemResultParameter to the parameter manager, and Export reads that
 * parameter back after the progress call returns. Worker failures are passed back through
 * ProgressViewActions.ThrowProgressException. Export catches them, logs them and returns false.
 */
using System;
using System.IO;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.Parameters.Export;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ILanguageManager = ElvoTor.Managers.Languages.Interfaces.ILanguageManager;

namespace ElvoTor.FileFormats.XML
{
	public class XMLExporter : IXMLExporter
	{
		/// <summary>
		/// Service fields are filled lazily by the private properties below; a null lookup result
		/// is retried on the next read.
		/// </summary>
		private ElvoTor.Actions.Interfaces.IProgressViewActions _progressViewActions;

		private ElvoTor.Managers.Languages.Interfaces.ILanguageManager _langManager;

		private ElvoTor.Managers.Parameters.Interfaces.IParameterManager _parameterManager;

		private ElvoTor.Managers.Logs.Interfaces.ILogManager _logManager;

		private ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager _messageDialogManager;

		private ElvoTor.Actions.Interfaces.IProgressViewActions ProgressViewActions
		{
			get
			{
				if (_progressViewActions == null)
				{
					_progressViewActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>();
				}
				return _progressViewActions;
			}
		}

		private ElvoTor.Managers.Languages.Interfaces.ILanguageManager LanguageManager
		{
			get
			{
				if (_langManager == null)
				{
					_langManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Languages.Interfaces.ILanguageManager>();
				}
				return _langManager;
			}
		}

		private ElvoTor.Managers.Parameters.Interfaces.IParameterManager ParameterManager
		{
			get
			{
				if (_parameterManager == null)
				{
					_parameterManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
				}
				return _parameterManager;
			}
		}

		private ElvoTor.Managers.Logs.Interfaces.ILogManager LogManager
		{
			get
			{
				if (_logManager == null)
				{
					_logManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Logs.Interfaces.ILogManager>();
				}
				return _logManager;
			}
		}

		private ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager MessageDialogManager
		{
			get
			{
				if (_messageDialogManager == null)
				{
					_messageDialogManager = ServiceLocator.Current.GetService<ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager>();
				}
				return _messageDialogManager;
			}
		}

		/// <summary>
		/// Returns true only when a result parameter exists and its CompletedOK is set. Every
		/// exception path ends in false.
		/// </summary>
		public bool Export(string filePath, int idSystem)
		{
			try
			{
				// The delegate captures filePath and idSystem. The result parameter is read only
				// after this call returns.
				ProgressViewActions.ShowProgressView(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportXML, LanguageManager["ElvoTor_Actions_ExportProgressView_Header_Export"], true, LanguageManager["ElvoTor_Actions_ExportProgressView_Description_Export"], delegate
				{
					doExport(filePath, idSystem);
				}, true);
				// The parameter is missing when doExport fails for any reason other than
				// cancellation, because only success and cancellation add it.
				if (!ParameterManager.ExistsParameter<ExportSystemResultParameter>())
				{
					return false;
				}
				return ParameterManager.GetParameter<ExportSystemResultParameter>().CompletedOK;
			}
			catch (System.Reflection.TargetInvocationException ex)
			{
				LogManager.LogException(ex.InnerException);
				CustomException customException = ex.InnerException as CustomException;
				if (customException != null)
				{
					return false;
				}
				OperationCanceledException operationCanceledException = ex.InnerException as OperationCanceledException;
				if (operationCanceledException != null)
				{
					return false;
				}
			}
			catch (CustomException ex)
			{
				LogManager.LogException(ex);
				MessageDialogManager.ShowError(ex.ToUserText());
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
			return false;
		}

		private void doExport(string filePath, int idSystem)
		{
			MemoryStream memoryStream = new MemoryStream();
			FileStream fileStream = null;
			try
			{
				XMLExportContext exportContext = new XMLExportContext(idSystem);
				// The returned stream replaces the local one, so the finally block disposes
				// whichever stream GetXMLContent handed back.
				memoryStream = exportContext.GetXMLContent(memoryStream);
				memoryStream.Position = 0L;
				byte[] xmlBytes = memoryStream.ToArray();
				ProgressViewActions.SetProgressViewText(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportXML, LanguageManager["ElvoTor_Actions_ExportProgressView_Description_SaveSystem"], "");
				// This cancellation check comes before the FileStream is opened. Cancelling at
				// this point leaves any existing file at filePath untouched.
				ProgressViewActions.CancelIfNeeded(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportXML);
				// FileMode.Create truncates an existing file or creates a new one.
				fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
				fileStream.Write(xmlBytes, 0, xmlBytes.Length);
				// Reached only after the full byte array has been written.
				ParameterManager.AddParameter(new ExportSystemResultParameter(completedOK: true));
			}
			catch (Exception ex)
			{
				// Cancellation gets an information message and a false result. Other exceptions
				// add no parameter, so Export sees none and returns false.
				if (ex is OperationCanceledException)
				{
					MessageDialogManager.ShowInformation(LanguageManager["ElvoTor_Actions_ExportProgressView_Message_OperationCanceled"]);
					ParameterManager.AddParameter(new ExportSystemResultParameter(completedOK: false));
				}
				// The view is closed before the exception is passed on through the progress
				// actions, so no dialog stays open.
				ProgressViewActions.CloseViewProgress(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportXML);
				ProgressViewActions.ThrowProgressException(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportXML, ex);
			}
			finally
			{
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
				if (fileStream != null)
				{
					fileStream.Dispose();
					fileStream = null;
				}
				ProgressViewActions.CloseViewProgress(ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs.ExportXML);
			}
		}
	}
}
