-- The server list: one button per server (name and state); a tap picks it for the login form and closes the list.
local MFServerListScrollPan = {}

local STATE_TEXT = { [0] = "流畅", [1] = "新服", [2] = "爆满", [3] = "维护" }
local ROW = 60

function MFServerListScrollPan.Show(loginUI)
    local UEScrollPan = Slua.GetClass("CommonUI.Editor.UI.UEScrollPan")
    local UETextButton = Slua.GetClass("CommonUI.Editor.UI.UETextButton")
    local list = Slua.GetClass("LoginSession").Instance.ServerList

    local pan = UEScrollPan()
    pan.Name = "scl_server_list"
    pan.X = 368
    pan.Y = 80
    pan.Width = 400
    pan.Height = 480
    pan:Initialize(400, list.Count * ROW, 1, list.Count)
    for i = 0, list.Count - 1 do
        local server = list[i]
        local btn = UETextButton()
        btn.Name = "btn_server_" .. server.ID
        btn.Text = server.Name .. " " .. (STATE_TEXT[server.State] or "")
        btn.Y = i * ROW
        btn.Width = 400
        btn.Height = ROW - 10
        btn.OnTouchClick = function(node)
            pan:RemoveFromParent()
            loginUI:OnServerSelected(server)
        end
        pan:AddChild(btn)
    end
    loginUI:AddChild(pan)
end

return MFServerListScrollPan
