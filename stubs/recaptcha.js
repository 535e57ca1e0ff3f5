// Stand-in for the reCAPTCHA widget: a checkbox that sends g-recaptcha-response when ticked.
document.querySelectorAll('.g-recaptcha').forEach(function (d) {
    d.innerHTML = '<label><input type="checkbox" name="g-recaptcha-response" value="' + d.dataset.sitekey + '"> Não sou um robô</label>';
});
