/*
 * On Start, asks the injected repository manager to run DownloadAndConvertToBinary once. Update
 * does nothing.
 */
using Skyless.Assets.Code.Priderel.Data;
using UnityEngine;
using Zenject;

public class RepoUpdate : MonoBehaviour
{
    [Inject]
    private IRepositoryManager _repositoryManager;

    private void Start()
    {
        _repositoryManager.DownloadAndConvertToBinary();
    }

    private void Update()
    {
    }
}
