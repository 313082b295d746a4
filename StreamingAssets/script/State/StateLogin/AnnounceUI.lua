-- The announcement after login: a popup with OK; callback runs once it is closed.
local AnnounceUI = {}

function AnnounceUI.ShowAnnounce(text, callback)
    local LangManager = Slua.GetClass("LangManager")
    local title = LangManager.GetMsg(Slua.GetClass("LangMsgType").GameData, "announce_title")
    Slua.GetClass("MFUI.ComfirmPop").Popup(title, text, function(ok)
        if callback then callback() end
    end, true, false, nil, nil)
end

return AnnounceUI
