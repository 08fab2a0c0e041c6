/*
 * Root of the engine's event argument hierarchy; it adds no members to EventArgs.
 */
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIEventArgs : EventArgs
{
	public SGUFIEventArgs()
	{
	}
}
