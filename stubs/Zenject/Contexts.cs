// Stands in for Zenject's contexts: SceneContext (a scene's container, filled by its installers, injecting the scene's
// objects and binding what its ZenjectBindings list) and ProjectContext (the container every scene's container inherits from); each runs its bound
// IInitializable, ITickable and IDisposable instances.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField] private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        private List<ITickable> _tickables = new List<ITickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();
        private bool _initialized;

        public DiContainer Container { get; private set; }

        public IEnumerable<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
            set { _monoInstallers = value.ToList(); }
        }

        protected void Install(DiContainer parent)
        {
            Container = new DiContainer(parent);
            Container.Bind<Context>().FromInstance(this);
            if (this is SceneContext sceneContext) Container.Bind<SceneContext>().FromInstance(sceneContext);
            var injected = new HashSet<object> { this };
            foreach (var binding in ObjectsToInject().OfType<ZenjectBinding>())
            {
                foreach (var component in binding.Components)
                {
                    var info = Container.AddBinding(component.GetType(), component.GetType());
                    info.Source = BindSource.Instance;
                    info.Instance = component;
                }
            }
            foreach (var installer in _monoInstallers.Where(i => i != null))
            {
                Container.Inject(installer);
                injected.Add(installer);
                installer.Container = Container;
                installer.InstallBindings();
            }
            Container.FinishInstall(injected);
            foreach (var behaviour in ObjectsToInject().Where(injected.Add))
            {
                Container.Inject(behaviour);
            }
        }

        protected abstract IEnumerable<MonoBehaviour> ObjectsToInject();

        protected void Initialize()
        {
            if (_initialized) return;
            _initialized = true;
            foreach (var initializable in Container.ResolveAllLocal<IInitializable>())
            {
                initializable.Initialize();
            }
            _tickables = Container.ResolveAllLocal<ITickable>();
            _disposables = Container.ResolveAllLocal<IDisposable>();
        }

        protected virtual void Start()
        {
            Initialize();
        }

        protected virtual void Update()
        {
            foreach (var tickable in _tickables)
            {
                tickable.Tick();
            }
        }

        protected virtual void OnDestroy()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
        }
    }

    public class SceneContext : Context
    {
        protected virtual void Awake()
        {
            Install(ProjectContext.Instance.Container);
        }

        /// <summary>The scene's behaviours, inactive ones too, leaving out those kept across scenes and other contexts.</summary>
        protected override IEnumerable<MonoBehaviour> ObjectsToInject()
        {
            return Engine.FindObjects(typeof(MonoBehaviour), true).Cast<MonoBehaviour>().Where(b => !b.transform.root.gameObject._dontDestroy && !(b is Context));
        }
    }

    public class ProjectContext : Context
    {
        private static ProjectContext _instance;

        public static ProjectContext Instance
        {
            get
            {
                // Zenject itself instead instantiates the prefab named ProjectContext from a
                // Resources folder, and makes an empty one only when no such prefab exists.
                if (_instance == null)
                {
                    // The ProjectContext prefab the game placed, with its installers; else an empty one.
                    _instance = FindObjectOfType<ProjectContext>() ?? new GameObject("ProjectContext").AddComponent<ProjectContext>();
                    DontDestroyOnLoad(_instance.gameObject);
                    _instance.Install(null);
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        protected override IEnumerable<MonoBehaviour> ObjectsToInject()
        {
            return GetComponentsInChildren<MonoBehaviour>().Where(b => !(b is Context));
        }
    }
}
