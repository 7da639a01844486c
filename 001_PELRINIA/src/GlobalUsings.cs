// The status bar and notification services are known by these short names across the pages.
global using IStatusBar = PELRINIA.Renderers.IStatusBarRenderer;
global using INotificationManager = PELRINIA.Renderers.INotificationManager;
