/*
 * Manages a data repository: download, JSON-to-binary conversion, extraction, initialisation (with
 * or without a callback or preloaded BinaryReaders) and clearing. Readiness is given both as the
 * Ready flag and as the WhenReady observable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UniRx;

namespace Skyless.Assets.Code.Priderel.Data {
    public interface IRepositoryManager
    {
        void Extract();
        void DownloadAndConvertToBinary();
        void DownloadJson();
        void ConvertJsonToBinary();    
        void Initialise();
        void Initialise(Action whenReady);
        void InitialiseForResources(Action whenReady, Dictionary<string, BinaryReader> loadedResourceRequests);
        List<string> ReturnRespositorySlugs();
        void Clear();
        System.IObservable<object> WhenReady { get; }
        bool Ready { get; }
    }
}
