using Zaldato.DataModel.Models;
using Zaldato.DataModel.Models.Messages;
using System.Collections.Concurrent;
using Zaldato.DataModel;
using Zaldato.CommonLog;
using Zaldato.CommonHelper;

namespace Zaldato.DataCommon
{
	/// <summary>
	/// The concurrent dictionary lets photo streams be added and read from several threads without
	/// extra locking.
	/// </summary>
	public class Pixel
	{
		private static ConcurrentDictionary<string, PhotoStream> photoStreams = new ConcurrentDictionary<string, PhotoStream>();
	}
}
