using System;
using System.Linq;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments
{
    #region Delegates
    
    /// <summary>
    /// A delegate to contain the event that will handle the request for checking the password
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFICheckPasswordEventHandler(object sender, SGUFICheckPasswordEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the request for deciding to read a section from the SGUFI file on
    /// the standard view mode
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIDecideReadSectionEventHandler(object sender, SGUFIDecideReadSectionEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the request for deciding to read a section from the SGUFI file on
    /// the system list and single view modes
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIDecideReadSystemEventHandler(object sender, SGUFIDecideReadSystemEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading a Creator Information from the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIReadCreatorInformationEventHandler(object sender, SGUFIReadCreatorInformationEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading a header from the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIReadHeaderEventHandler(object sender, SGUFIReadHeaderEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading preview information from the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIReadPreviewInformationEventHandler(object sender, SGUFIReadPreviewInformationEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading a system from the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIReadSystemEventHandler(object sender, SGUFIReadSystemEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading target information from the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIReadTargetInformationEventHandler(object sender, SGUFIReadTargetInformationEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading a SGUFIRecord from the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIRecordReadEventHandler(object sender, SGUFIRecordReadEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reaching a SGUFIComment trick on the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIShowCommentEventHandler(object sender, SGUFIShowCommentEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reading the system list section of the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFISystemListReadEventHandler(object sender, SGUFISystemListReadEventArgs e);

    /// <summary>
    /// A delegate to contain the event that will handle the notify of reaching a SGUFIResolveTrick trick on the SGUFI file
    /// </summary>
    /// <param name="sender">Object from which the event was raised</param>
    /// <param name="e">The event args</param>
    public delegate void SGUFIResolveTrickEventHandler(object sender, SGUFIResolveTrickEventArgs e);

#endregion
}
