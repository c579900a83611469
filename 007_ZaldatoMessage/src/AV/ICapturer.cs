/*
 * Contract for a capture source that reports samples and errors through events and is started and
 * stopped.
 */
using System;
using System.IO;

namespace Zaldato.Message.AV 
{
    public interface ICapturer
    {
        event EventHandler<SampleCapturedEventArgs> SampleCaptured;
        event EventHandler<ErrorEventArgs> ErrorCaptured;

        void Start();

        void Stop(bool isReset);
    }

}
