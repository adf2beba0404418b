// The functions the Razor components call through IJSRuntime.

// The job's audio: <audio id="belvoViaAudioPlayer"> (AudioAndTicket).
function audioPlayer() {
    return document.getElementById("belvoViaAudioPlayer");
}

// Loads the audio at url; an empty url unloads the player.
function InitializeAudioPlayer(url) {
    var player = audioPlayer();
    if (!player) {
        return;
    }
    player.pause();
    if (url) {
        player.src = url;
    } else {
        player.removeAttribute("src");
    }
    player.load();
}

function SetAudioPosition(seconds) {
    var player = audioPlayer();
    if (player) {
        player.currentTime = Math.max(0, seconds);
    }
}

function FastForwardAudio(seconds) {
    var player = audioPlayer();
    if (player) {
        var end = isFinite(player.duration) ? player.duration : player.currentTime + seconds;
        player.currentTime = Math.min(end, player.currentTime + seconds);
    }
}

function RewindAudio(seconds) {
    var player = audioPlayer();
    if (player) {
        player.currentTime = Math.max(0, player.currentTime - seconds);
    }
}

// Plays from snapBackSeconds before where the audio was paused, or pauses it.
function PlayOrPauseAudio(snapBackSeconds) {
    var player = audioPlayer();
    if (!player || !player.getAttribute("src")) {
        return;
    }
    if (player.paused) {
        player.currentTime = Math.max(0, player.currentTime - snapBackSeconds);
        player.play();
    } else {
        player.pause();
    }
}

function PauseAudio() {
    var player = audioPlayer();
    if (player) {
        player.pause();
    }
}

function GetAudioPositionInSecs() {
    var player = audioPlayer();
    return player ? player.currentTime : 0;
}

function SetPlayBackRate(rate) {
    var player = audioPlayer();
    if (player) {
        player.playbackRate = rate;
    }
}

function IsAudioPaused() {
    var player = audioPlayer();
    return !player || player.paused;
}

// Downloads base64 content as fileName.
function SaveAsFile(fileName, base64) {
    var link = document.createElement("a");
    link.download = fileName;
    link.href = "data:application/octet-stream;base64," + base64;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
}

// Minutes from local time to UTC at the given UTC date, as Date.getTimezoneOffset gives them.
function getTimezoneOffset(utcDateTime) {
    return new Date(utcDateTime).getTimezoneOffset();
}

// A click on a marked passage of the grammar check shows its message and suggestions in
// #grammerToast and selects the passage in the document.
function showGrammerSuggestions(dotNetRef) {
    document.querySelectorAll("grammer-ul").forEach(function (element) {
        element.onclick = function () {
            document.getElementById("toastheader").textContent = element.dataset.header;
            document.getElementById("toastbody").textContent = element.dataset.body;
            $("#grammerToast").toast("show");
            dotNetRef.invokeMethodAsync("NavigateToDocumentPosition", element.dataset.index, element.dataset.range);
        };
    });
}
