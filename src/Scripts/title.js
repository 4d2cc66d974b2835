// Keeps the page's title under its URL in the program's storage.
chrome.webview.hostObjects.storage.add(location.href, document.title);
