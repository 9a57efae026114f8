using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.taskmanager;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace zaltanix.kernel
{
  /// <summary>
  /// Lives across scenes: enters the game's scenes and runs each scene's own task manager.
  /// </summary>
  public class Kernel : MonoBehaviour
  {
      public KernelSettings settings;

      private TaskManager _taskManager;
      private readonly HashSet<Type> _cachedTasks = new HashSet<Type>();

      void Awake()
      {
          DontDestroyOnLoad(gameObject);
      }

      void Start()
      {
          StartSceneTasks();
      }

      /// <summary>
      /// Shows the given loading screen, then enters the scene.
      /// </summary>
      public void EnterScene(int sceneId, LoadingScreen loadingScreen)
      {
          if (loadingScreen != null)
          {
              loadingScreen.gameObject.SetActive(true);
          }

          EnterScene(settings.GetSceneById(sceneId));
      }

      public void EnterScene(SceneModel scene)
      {
          StopTasks();
          _taskManager = null;
          SceneManager.LoadScene(scene.name);
          // The scene's objects are there from the next frame on.
          StartCoroutine(StartSceneTasksNextFrame());
      }

      public void StopTasks()
      {
          if (_taskManager != null)
          {
              _taskManager.StopTasks();
          }
      }

      private IEnumerator StartSceneTasksNextFrame()
      {
          yield return null;
          StartSceneTasks();
      }

      private void StartSceneTasks()
      {
          if (_taskManager != null || settings == null || !settings.autoStartTasks) return;

          _taskManager = FindObjectOfType<TaskManager>();

          if (_taskManager != null)
          {
              _taskManager.cachedTasks = _cachedTasks;
              _taskManager.StartTasks();
          }
      }
  }
}
